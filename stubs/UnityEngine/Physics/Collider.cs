// Stand-in for Unity's Collider, BoxCollider, SphereCollider and MeshCollider: simple shapes seen as world-space boxes.
namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        // The shape as a box in the transform's local space; false when there is nothing to collide with.
        internal abstract bool LocalBox(out Vector3 center, out Vector3 extents);

        // Enabled, on an active object, with a shape: takes part in queries and triggers.
        internal bool Live => !destroyed && enabled && go.activeInHierarchy && LocalBox(out _, out _);

        /// <summary>World-space axis-aligned box: the local box scaled, rotated, then boxed again.</summary>
        public Bounds bounds
        {
            get
            {
                var t = transform;
                if (!LocalBox(out var c, out var e)) return new Bounds(t.position, Vector3.zero);
                var s = t.lossyScale;
                e = new Vector3(Mathf.Abs(e.x * s.x), Mathf.Abs(e.y * s.y), Mathf.Abs(e.z * s.z));
                Quaternion r = t.rotation;
                Vector3 ax = r * Vector3.right, ay = r * Vector3.up, az = r * Vector3.forward;
                var world = new Vector3(
                    Mathf.Abs(ax.x) * e.x + Mathf.Abs(ay.x) * e.y + Mathf.Abs(az.x) * e.z,
                    Mathf.Abs(ax.y) * e.x + Mathf.Abs(ay.y) * e.y + Mathf.Abs(az.y) * e.z,
                    Mathf.Abs(ax.z) * e.x + Mathf.Abs(ay.z) * e.y + Mathf.Abs(az.z) * e.z);
                return new Bounds(t.TransformPoint(c), world * 2f);
            }
        }

        /// <summary>The Rigidbody on this object or the nearest ancestor that has one.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                    if (t.gameObject.GetComponent<Rigidbody>() is Rigidbody rb && rb) return rb;
                return null;
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        internal override bool LocalBox(out Vector3 c, out Vector3 e) { c = center; e = size * 0.5f; return true; }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;

        internal override bool LocalBox(out Vector3 c, out Vector3 e) { c = center; e = new Vector3(radius, radius, radius); return true; }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }

        // Without a mesh a MeshCollider collides with nothing, as in Unity.
        internal override bool LocalBox(out Vector3 c, out Vector3 e)
        {
            var m = sharedMesh;
            c = m ? m.bounds.center : Vector3.zero;
            e = m ? m.bounds.extents : Vector3.zero;
            return m;
        }
    }
}
