// Stand-in for Unity UI's Selectable, Button and Slider: interactable flag, Button.onClick; no pointer input here (the host presses buttons).
namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }

    public class Slider : Selectable
    {
    }
}
