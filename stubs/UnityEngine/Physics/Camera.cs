// Stand-in for Unity's Camera: perspective projection from its transform, field of view, rect and Screen's size; the rest is state.
namespace UnityEngine
{
    public enum DepthTextureMode { Depth = 1 }

    public class Camera : Behaviour
    {
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public float fieldOfView { get; set; } = 60f;
        public float orthographicSize { get; set; } = 5f;
        public int cullingMask { get; set; } = -1;
        public RenderTexture targetTexture { get; set; }
        public bool layerCullSpherical { get; set; }
        public DepthTextureMode depthTextureMode { get; set; }

        /// <summary>The first enabled camera on an active object tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (var c in EngineLoop.comps)
                    if (c is Camera cam && cam.isActiveAndEnabled && cam.go.tag == "MainCamera") return cam;
                return null;
            }
        }

        float Aspect => Screen.width * rect.width / (Screen.height * rect.height);
        float TanHalf => (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        /// <summary>x, y in 0..1 across the camera's rect; z is the depth in front of the camera.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var t = transform;
            var p = Quaternion.Inverse(t.rotation) * (position - t.position);
            float h = p.z * TanHalf;
            return new Vector3(0.5f + 0.5f * p.x / (h * Aspect), 0.5f + 0.5f * p.y / h, p.z);
        }

        /// <summary>Pixels on the screen (origin bottom left), z the depth in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = WorldToViewportPoint(position);
            var r = rect;
            return new Vector3((r.x + v.x * r.width) * Screen.width, (r.y + v.y * r.height) * Screen.height, v.z);
        }

        /// <summary>The point at viewport x, y and depth z in front of the camera.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            var t = transform;
            float h = position.z * TanHalf;
            var local = new Vector3((position.x - 0.5f) * 2f * h * Aspect, (position.y - 0.5f) * 2f * h, position.z);
            return t.position + t.rotation * local;
        }
    }
}
