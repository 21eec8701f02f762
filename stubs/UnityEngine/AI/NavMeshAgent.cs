// Stand-in for Unity's NavMeshAgent, NavMeshPath and NavMeshPathStatus (UnityEngine.AI): straight lines instead of path-finding.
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
        internal NavMeshPath(NavMeshPathStatus status)
        {
            this.status = status;
        }

        public NavMeshPathStatus status { get; }
    }

    /// <summary>
    /// Walks its transform in a straight line over the horizontal plane, at its own height, toward
    /// the destination at speed, never past it. There is no mesh: the host says where it stands.
    /// </summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        public bool autoBraking = true;
        public bool updateRotation = true;

        // Host setting: false says the agent was placed off the mesh.
        [SerializeField] private bool onNavMesh = true;

        private Vector3 end;
        private Vector3 currentVelocity;

        /// <summary>False when the host placed the agent off the mesh, or the agent is not active and enabled.</summary>
        public bool isOnNavMesh
        {
            get => onNavMesh && IsOn;
            set => onNavMesh = value;
        }

        public bool isStopped { get; set; }

        public bool hasPath { get; private set; }

        // A straight line is ready as soon as SetDestination returns.
        public bool pathPending => false;

        /// <summary>The destination at the agent's height; with no path, where the agent stands.</summary>
        public Vector3 pathEndPosition => hasPath ? end : transform.position;

        /// <summary>Flat distance left to the end of the path; Infinity when there is no path.</summary>
        public float remainingDistance
        {
            get
            {
                if (!hasPath) return float.PositiveInfinity;
                Vector3 left = end - transform.position;
                left.y = 0f;
                return left.magnitude;
            }
        }

        public NavMeshPath path => new NavMeshPath(hasPath ? NavMeshPathStatus.PathComplete : NavMeshPathStatus.PathInvalid);

        /// <summary>The motion per second of the last frame; a value set here holds until the next frame.</summary>
        public Vector3 velocity
        {
            get => currentVelocity;
            set => currentVelocity = value;
        }

        public bool SetDestination(Vector3 target)
        {
            if (!Placed("SetDestination")) return false;
            end = new Vector3(target.x, transform.position.y, target.z);
            hasPath = true;
            return true;
        }

        public void ResetPath()
        {
            if (!Placed("ResetPath")) return;
            hasPath = false;
        }

        private bool Placed(string call)
        {
            if (isOnNavMesh) return true;
            Debug.LogError("\"" + call + "\" can only be called on an active agent that has been placed on a NavMesh.");
            return false;
        }

        private void Update()
        {
            if (Time.deltaTime <= 0f) return;

            Vector3 motion = Vector3.zero;
            if (hasPath && !isStopped && onNavMesh)
            {
                Vector3 position = transform.position;
                Vector3 target = new Vector3(end.x, position.y, end.z);
                Vector3 next = Vector3.MoveTowards(position, target, speed * Time.deltaTime);
                motion = next - position;
                transform.position = next;
            }
            currentVelocity = motion / Time.deltaTime;

            if (updateRotation && currentVelocity.sqrMagnitude > 0f)
                transform.rotation = Quaternion.LookRotation(currentVelocity);
        }
    }
}
