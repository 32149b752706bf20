// Stand-in for Unity's colliders, Collision and ContactPoint: plain data; a collider is hit by Physics queries once the host registers it with bounds.
namespace UnityEngine
{
    public class PhysicMaterial : Object { }

    public struct JointSpring
    {
        public float spring;
    }

    public enum CollisionFlags { None = 0 }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; }
        public PhysicMaterial material { get; set; }
        // World-space box used by Physics' ray and sphere tests (host-set; see Physics.Register).
        public Bounds bounds { get; set; }
    }

    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; }
    }

    public class WheelCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        public JointSpring suspensionSpring { get; set; }
        public float suspensionDistance { get; } = 0.3f;
        public float steerAngle { get; }
    }

    public class CharacterController : Collider
    {
        public CollisionFlags Move(Vector3 motion)
        {
            transform.position += motion;
            return CollisionFlags.None;
        }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; }
        public Vector3 normal { get; }
    }

    // Built by the host (or a test) when it sends OnCollisionEnter and the like.
    public class Collision
    {
        public Collider collider { get; set; }
        public Vector3 relativeVelocity { get; }
        public ContactPoint[] contacts { get; } = new ContactPoint[0];
        // As in Unity: the body that was hit (the collider's rigidbody, found up its parents) else the collider itself.
        public Rigidbody rigidbody => collider != null ? collider.GetComponentInParent<Rigidbody>() : null;
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider != null ? collider.gameObject : null;
        public Transform transform => gameObject != null ? gameObject.transform : null;
    }
}
