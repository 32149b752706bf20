// Stand-in for Unity's Ray and RaycastHit: a ray (origin, normalized direction) and what a ray test hit.
namespace UnityEngine
{
    public struct Ray
    {
        Vector3 m_Direction;
        public Vector3 origin;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; m_Direction = direction.normalized; }
        public Vector3 direction => m_Direction;
        public Vector3 GetPoint(float distance) => origin + m_Direction * distance;
    }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
    }
}
