// Stand-in for Unity's Renderer: enabled flag and materials, with Unity's shared vs per-renderer instance rule.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        Material[] mats = new Material[1];

        public Material sharedMaterial
        {
            get => mats.Length > 0 ? mats[0] : null;
            set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; }
        }

        public Material[] sharedMaterials
        {
            get => (Material[])mats.Clone();
            set => mats = (Material[])value.Clone();
        }

        // Reading material(s) gives this renderer its own copy, made once, as Unity does.
        public Material material
        {
            get => mats.Length > 0 ? Own(0) : null;
            set => sharedMaterial = value;
        }

        public Material[] materials
        {
            get { for (int i = 0; i < mats.Length; i++) Own(i); return (Material[])mats.Clone(); }
            set => sharedMaterials = value;
        }

        Material Own(int i)
        {
            Material m = mats[i];
            if (m is null || m.owner == this) return m;
            m = new Material(m) { owner = this };
            m.name += " (Instance)";
            return mats[i] = m;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
        /// <summary>
        /// Does nothing in this stub, which keeps no trail points, unlike Unity, which removes
        /// every point from the trail.
        /// </summary>
        public void Clear() { }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = { Vector3.zero, Vector3.zero };

        public int positionCount
        {
            get => positions.Length;
            set => System.Array.Resize(ref positions, value);
        }

        public void SetPositions(Vector3[] points) => System.Array.Copy(points, positions, System.Math.Min(points.Length, positions.Length));
    }
}
