// Stand-in for Unity 4's NavMeshAgent (namespace UnityEngine): there is no nav mesh, so it never moves.
namespace UnityEngine
{
    public class NavMeshAgent : Behaviour
    {
        public bool updateRotation { get; set; } = true;
        public bool updatePosition { get; set; } = true;
        public bool autoTraverseOffMeshLink { get; set; } = true;
        public Vector3 velocity { get; set; }

        public bool SetDestination(Vector3 target) => true;
        public void Stop() => velocity = Vector3.zero;
        public void Resume() { }
    }
}
