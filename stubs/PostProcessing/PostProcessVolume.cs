// Stand-in for the post-processing stack's PostProcessVolume: holds its profile.
namespace UnityEngine.Rendering.PostProcessing
{
    public class PostProcessVolume : MonoBehaviour
    {
        public PostProcessProfile profile = new PostProcessProfile();
    }
}
