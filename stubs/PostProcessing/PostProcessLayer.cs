// Stand-in for the post-processing stack's PostProcessLayer camera component (enabled state only).
namespace UnityEngine.Rendering.PostProcessing
{
    public class PostProcessLayer : MonoBehaviour
    {
    }
}
