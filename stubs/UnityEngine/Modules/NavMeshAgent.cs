// Stand-in for Unity 4's NavMeshAgent (namespace UnityEngine): keeps the destination; there is no nav mesh, so it never moves.
namespace UnityEngine
{
    public class NavMeshAgent : Behaviour
    {
        public bool updateRotation { get; set; } = true;
        public bool updatePosition { get; set; } = true;
        public bool autoTraverseOffMeshLink { get; set; } = true;
        public Vector3 velocity { get; set; }
        public Vector3 destination { get; private set; }
        public bool isStopped { get; private set; }

        public bool SetDestination(Vector3 target) { destination = target; isStopped = false; return true; }
        public void Stop() { isStopped = true; velocity = Vector3.zero; }
    }
}
