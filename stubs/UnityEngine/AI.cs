// Stand-in for Unity's navigation agent: it walks straight to its destination, no navmesh.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        Vector3 _destination;
        bool _arrived;
        public float speed = 3.5f;
        public float stoppingDistance;
        public bool isStopped;
        public bool hasPath { get; private set; }
        public float remainingDistance => hasPath ? Vector3.Distance(transform.position, _destination) : 0;

        /// <summary>A path is set at once, so a script reading it in the same frame sees the new distance.</summary>
        public Vector3 destination
        {
            get => _destination;
            set { _destination = value; hasPath = true; _arrived = false; }
        }

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }

        public bool Warp(Vector3 position)
        {
            transform.position = position;
            hasPath = false;
            return true;
        }

        /// <summary>Moves at speed until within the stopping distance; the path is dropped a frame after arrival.</summary>
        internal void step(float deltaTime)
        {
            if (!hasPath || isStopped) return;
            if (_arrived)
            {
                hasPath = false;
                return;
            }
            Vector3 toGo = _destination - transform.position;
            float move = speed * deltaTime;
            float left = toGo.magnitude - System.Math.Max(stoppingDistance, 0.01f);
            if (move >= left)
            {
                move = System.Math.Max(left, 0);
                _arrived = true;
            }
            transform.position += toGo.normalized * move;
        }
    }
}
