// Stand-in for UnityEngine.AI.NavMeshAgent: keeps its destination, speed and stop flag; moves nothing.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public Vector3 destination { get; set; }
        public float speed { get; set; } = 3.5f;
        public bool isStopped { get; set; }

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }
    }
}
