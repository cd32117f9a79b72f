// Stands in for the engine's NavMeshAgent: moves straight toward its destination.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;

        private Vector3 target;

        private bool hasPath;

        public bool SetDestination(Vector3 target)
        {
            this.target = target;
            hasPath = true;
            return true;
        }

        /// <summary>
        /// The agent is never stopped here.
        /// </summary>
        public void Resume()
        {
        }

        /// <summary>
        /// One frame of movement at speed units per second.
        /// </summary>
        internal void Move(float deltaTime)
        {
            if (enabled && hasPath)
            {
                transform.position = Vector3.MoveTowards(transform.position, target, speed * deltaTime);
            }
        }
    }
}
