// Stand-in for Unity's AudioClip: a named sound asset with a length in seconds (no samples).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;
    }
}
