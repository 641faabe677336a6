// Stand-in for Unity's Canvas: a UI root; layout is not computed, so forcing an update does nothing.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases() { }
    }
}
