// Stand-in for Unity's Camera: no rendering; projections are computed from the transform, field of view and Screen's size.
using System;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        // The first enabled, active camera tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType(typeof(Camera)))
                    if (c.enabled && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        /// <summary>
        /// fieldOfView is fixed at 60 here and has no setter, while Unity's can be set.
        /// </summary>
        public float fieldOfView { get; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        float TargetWidth => targetTexture != null ? targetTexture.width : Screen.width;
        float TargetHeight => targetTexture != null ? targetTexture.height : Screen.height;

        public Rect pixelRect
        {
            get => new Rect(rect.x * TargetWidth, rect.y * TargetHeight, rect.width * TargetWidth, rect.height * TargetHeight);
            set => rect = new Rect(value.x / TargetWidth, value.y / TargetHeight, value.width / TargetWidth, value.height / TargetHeight);
        }

        /// <summary>
        /// Render draws nothing in this stub, whereas Unity renders the camera's view into
        /// targetTexture or the screen at once.
        /// </summary>
        public void Render() { }

        float Aspect { get { var p = pixelRect; return p.height > 0f ? p.width / p.height : 1f; } }

        // Half extents of the view at distance z (camera space).
        Vector2 HalfSize(float z)
        {
            float h = orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(h * Aspect, h);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 half = HalfSize(local.z);
            float nx = half.x != 0f ? local.x / half.x : 0f, ny = half.y != 0f ? local.y / half.y : 0f;
            return new Vector3((nx + 1f) * 0.5f, (ny + 1f) * 0.5f, local.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            var p = pixelRect;
            return new Vector3(p.x + v.x * p.width, p.y + v.y * p.height, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var p = pixelRect;
            float nx = p.width > 0f ? (position.x - p.x) / p.width * 2f - 1f : 0f;
            float ny = p.height > 0f ? (position.y - p.y) / p.height * 2f - 1f : 0f;
            Vector2 half = HalfSize(position.z);
            return transform.position + transform.rotation * new Vector3(nx * half.x, ny * half.y, position.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 dir = orthographic ? transform.rotation * Vector3.forward : origin - transform.position;
            return new Ray(origin, dir);
        }
    }
}
