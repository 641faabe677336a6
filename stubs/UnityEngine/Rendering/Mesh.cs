// Stand-in for Unity's Mesh: a named asset; only its bounds are kept (for colliders).
namespace UnityEngine
{
    public class Mesh : Object
    {
        public Bounds bounds;
    }
}
