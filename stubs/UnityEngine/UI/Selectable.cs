// Stand-in for Unity UI's Selectable, Button and Slider: interactable flag; no pointer input here.
namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
    }

    public class Slider : Selectable
    {
    }
}
