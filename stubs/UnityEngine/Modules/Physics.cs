// Stand-in for Unity's Physics queries: rays and sphere casts test only the colliders the host registered, against their bounds.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        // The host's part: colliders that queries can hit (their Collider.bounds is the shape).
        public static readonly List<Collider> colliders = new List<Collider>();

        public static void Register(Collider collider, Bounds bounds)
        {
            collider.bounds = bounds;
            if (!colliders.Contains(collider)) colliders.Add(collider);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) =>
            Cast(ray.origin, ray.direction, 0f, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) =>
            Cast(ray.origin, ray.direction, 0f, out hitInfo, maxDistance, DefaultRaycastLayers);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) =>
            Cast(origin, direction, 0f, out hitInfo, maxDistance, DefaultRaycastLayers);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            Cast(origin, direction, 0f, out hitInfo, maxDistance, layerMask);

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            Cast(origin, direction, radius, out hitInfo, maxDistance, layerMask);

        // Nearest registered, enabled, active collider on a layer in the mask whose bounds (grown by radius) the ray meets.
        static bool Cast(Vector3 origin, Vector3 direction, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            var ray = new Ray(origin, direction);
            float best = float.PositiveInfinity;
            colliders.RemoveAll(c => c == null);
            foreach (var c in colliders)
            {
                if (!c.enabled || !c.gameObject.activeInHierarchy || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                // Widening the box by the radius on every side replaces a sphere sweep, so a cast
                // passing near a box corner can hit here where Unity's SphereCast would miss.
                var b = new Bounds(c.bounds.center, c.bounds.size + Vector3.one * (radius * 2f));
                if (!b.IntersectRay(ray, out float d) || d > maxDistance || d >= best) continue;
                best = d;
                Vector3 p = ray.GetPoint(d);
                // The normal is the axis of the box face hit, not the surface normal of the
                // collider's real shape as in Unity.
                hitInfo = new RaycastHit { collider = c, point = p, normal = FaceNormal(b, p) };
            }
            return hitInfo.collider != null;
        }

        static Vector3 FaceNormal(Bounds b, Vector3 p)
        {
            Vector3 q = p - b.center, e = b.extents;
            float nx = e.x > 0f ? System.Math.Abs(q.x) / e.x : 0f, ny = e.y > 0f ? System.Math.Abs(q.y) / e.y : 0f, nz = e.z > 0f ? System.Math.Abs(q.z) / e.z : 0f;
            if (nx >= ny && nx >= nz) return new Vector3(System.Math.Sign(q.x), 0f, 0f);
            if (ny >= nz) return new Vector3(0f, System.Math.Sign(q.y), 0f);
            return new Vector3(0f, 0f, System.Math.Sign(q.z));
        }
    }
}
