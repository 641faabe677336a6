// Stand-in for Rewired's UI input module; nothing in the game calls it, it gives the namespace Rewired.Integration.UnityUI.
namespace Rewired.Integration.UnityUI
{
    public class RewiredStandaloneInputModule : UnityEngine.MonoBehaviour
    {
    }
}
