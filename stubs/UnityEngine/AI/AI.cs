// Stand-in for the Unity engine's navigation: paths are straight and complete, and the agent keeps
// its state without walking by itself.
namespace UnityEngine.AI
{
    public enum NavMeshPathStatus
    {
        PathComplete,
        PathPartial,
        PathInvalid
    }

    public class NavMeshPath
    {
        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
    }

    public class NavMeshAgent : Behaviour
    {
        public float stoppingDistance;
        public bool autoBraking = true;
        public bool isStopped;
        public Vector3 velocity;
        public NavMeshPath path = new NavMeshPath();

        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            path.status = NavMeshPathStatus.PathComplete;
            return true;
        }
    }
}
