// Stands in for the engine's NavMeshAgent: moves straight toward its destination.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;

        public bool isStopped;

        public Vector3 velocity;

        private Vector3 target;

        private bool hasPath;

        public Vector3 destination
        {
            get { return target; }
            set { SetDestination(value); }
        }

        public float remainingDistance
        {
            get { return hasPath ? Vector3.Distance(transform.position, target) : 0f; }
        }

        public bool SetDestination(Vector3 target)
        {
            this.target = target;
            hasPath = true;
            return true;
        }

        public void Resume()
        {
            isStopped = false;
        }

        public void Stop()
        {
            isStopped = true;
        }

        /// <summary>
        /// One frame of movement at speed units per second.
        /// </summary>
        internal void Move(float deltaTime)
        {
            if (!enabled || isStopped || !hasPath)
            {
                velocity = Vector3.zero;
                return;
            }
            Vector3 from = transform.position;
            transform.position = Vector3.MoveTowards(from, target, speed * deltaTime);
            velocity = (transform.position - from) / deltaTime;
        }
    }
}
