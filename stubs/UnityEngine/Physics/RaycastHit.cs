// Stand-in for Unity's RaycastHit: what a cast found.
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public Collider collider { get; set; }
        public Transform transform => collider ? collider.transform : null;
    }
}
