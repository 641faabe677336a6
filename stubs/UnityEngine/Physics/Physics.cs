// Stand-in for Unity's Physics: casts and overlaps against colliders' world boxes, and the per-frame trigger messages.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);   // all but Ignore Raycast
        public const int AllLayers = ~0;

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Sweep(origin, Vector3.zero, direction, maxDistance, layerMask, out hitInfo);

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Sweep(origin, new Vector3(radius, radius, radius), direction, maxDistance, layerMask, out hitInfo);

        // The oriented box is swept as the axis-aligned box around it.
        public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, out RaycastHit hitInfo, Quaternion orientation, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            Vector3 ax = orientation * new Vector3(halfExtents.x, 0, 0), ay = orientation * new Vector3(0, halfExtents.y, 0), az = orientation * new Vector3(0, 0, halfExtents.z);
            var e = new Vector3(Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x),
                                Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y),
                                Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
            return Sweep(center, e, direction, maxDistance, layerMask, out hitInfo);
        }

        /// <summary>Colliders whose world box touches the sphere.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers) =>
            Colliders(layerMask).Where(c => (c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();

        static IEnumerable<Collider> Colliders(int layerMask) =>
            EngineLoop.comps.OfType<Collider>().Where(c => c.Live && ((1 << c.go.layer) & layerMask) != 0).ToList();

        static float At(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;

        // Sweeps a box of half size ext from origin along direction; the nearest box entered wins.
        // Colliders that already overlap the start are not reported, as in Unity.
        static bool Sweep(Vector3 origin, Vector3 ext, Vector3 direction, float maxDistance, int layerMask, out RaycastHit hitInfo)
        {
            hitInfo = default;
            var dir = direction.normalized;
            if (dir == Vector3.zero) return false;
            float best = maxDistance;
            bool found = false;
            foreach (var c in Colliders(layerMask))
            {
                var b = c.bounds;
                Vector3 lo = b.min - ext, hi = b.max + ext;
                float tIn = float.NegativeInfinity, tOut = float.PositiveInfinity;
                int axis = -1;
                for (int i = 0; i < 3 && tIn <= tOut; i++)
                {
                    float o = At(origin, i), d = At(dir, i), l = At(lo, i), h = At(hi, i);
                    if (d == 0f)
                    {
                        if (o < l || o > h) tIn = float.PositiveInfinity;
                        continue;
                    }
                    float t1 = (l - o) / d, t2 = (h - o) / d;
                    if (t1 > t2) (t1, t2) = (t2, t1);
                    if (t1 > tIn) { tIn = t1; axis = i; }
                    if (t2 < tOut) tOut = t2;
                }
                if (axis < 0 || tIn > tOut || tIn < 0f || tIn > best) continue;
                best = tIn;
                found = true;
                float s = -Mathf.Sign(At(dir, axis));
                hitInfo = new RaycastHit
                {
                    point = b.ClosestPoint(origin + dir * tIn),
                    normal = new Vector3(axis == 0 ? s : 0, axis == 1 ? s : 0, axis == 2 ? s : 0),
                    collider = c,
                };
            }
            return found;
        }

        // ---- triggers ----

        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        /// <summary>Once a frame after LateUpdate: OnTriggerEnter/Stay/Exit for overlapping pairs where one is a trigger.</summary>
        internal static void StepTriggers()
        {
            var live = EngineLoop.comps.OfType<Collider>().Where(c => c.Live)
                .Select(c => (c, b: c.bounds, rb: c.attachedRigidbody)).OrderBy(x => x.b.min.x).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
            {
                var a = live[i];
                for (int j = i + 1; j < live.Count && live[j].b.min.x <= a.b.max.x; j++)
                {
                    var b = live[j];
                    if (!(a.c.isTrigger || b.c.isTrigger) || a.c.go == b.c.go || (a.rb != null && a.rb == b.rb)) continue;
                    if (a.b.Intersects(b.b)) now.Add(a.c.id < b.c.id ? (a.c, b.c) : (b.c, a.c));
                }
            }
            var before = touching;
            touching = now;
            foreach (var p in now) Send(p, before.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
            // A pair ends when it parts or one collider is disabled or deactivated; a destroyed collider
            // is dropped without a message (a handler could not read it).
            foreach (var p in before)
                if (!now.Contains(p) && !p.Item1.destroyed && !p.Item2.destroyed) Send(p, "OnTriggerExit");
        }

        static void Send((Collider a, Collider b) p, string message)
        {
            Deliver(p.a, p.b, message);
            Deliver(p.b, p.a, message);
        }

        // To the collider's object, and to the object holding its Rigidbody when that is another one.
        static void Deliver(Collider self, Collider other, string message)
        {
            if (self.destroyed) return;
            var go = self.go;
            go.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
            var rb = self.attachedRigidbody;
            if (rb != null && rb.go != go) rb.go.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
        }
    }
}
