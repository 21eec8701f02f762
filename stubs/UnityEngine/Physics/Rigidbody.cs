// Stand-in for Unity's Rigidbody, Joint, Collision and ContactPoint (UnityEngine): bodies the physics step moves and stops.
using System;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force,
        Acceleration,
        Impulse,
        VelocityChange
    }

    public enum CollisionDetectionMode
    {
        Discrete,
        Continuous,
        ContinuousDynamic,
        ContinuousSpeculative
    }

    public class Rigidbody : Component
    {
        public bool useGravity = true;
        public bool isKinematic;
        public float mass = 1f;
        public CollisionDetectionMode collisionDetectionMode;
        private Vector3 m_Velocity;
        private Vector3 m_AngularVelocity;

        // Added since the last step: accelerations (applied times the step's length) and instant velocity changes.
        internal Vector3 pendingAcceleration;
        internal Vector3 pendingVelocityChange;

        public Vector3 linearVelocity
        {
            get => m_Velocity;
            set => m_Velocity = value;
        }

        /// <summary>Kept as set; the stand-in does not turn bodies.</summary>
        public Vector3 angularVelocity
        {
            get => m_AngularVelocity;
            set => m_AngularVelocity = value;
        }

        public Vector3 position
        {
            get => transform.position;
            set => transform.position = value;
        }

        /// <summary>Takes effect at the next physics step.</summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            float inverseMass = mass > 0f ? 1f / mass : 0f;
            switch (mode)
            {
                case ForceMode.Force: pendingAcceleration += force * inverseMass; break;
                case ForceMode.Acceleration: pendingAcceleration += force; break;
                case ForceMode.Impulse: pendingVelocityChange += force * inverseMass; break;
                case ForceMode.VelocityChange: pendingVelocityChange += force; break;
            }
        }
    }

    /// <summary>Holds its connected body at the place, relative to this object, where it was when connected.</summary>
    public class Joint : Component
    {
        [SerializeField] private Rigidbody m_ConnectedBody;

        // The body whose offset is recorded, and the offset in this transform's local space.
        [NonSerialized] internal Rigidbody heldBody;
        [NonSerialized] internal Vector3 heldOffset;
        [NonSerialized] internal Quaternion heldRotation = Quaternion.identity;

        public Rigidbody connectedBody
        {
            get => m_ConnectedBody;
            set
            {
                m_ConnectedBody = value;
                Hold();
            }
        }

        internal void Hold()
        {
            heldBody = m_ConnectedBody;
            if (Object.IsNull(heldBody)) return;
            heldOffset = transform.InverseTransformPoint(heldBody.transform.position);
            heldRotation = Quaternion.Inverse(transform.rotation) * heldBody.transform.rotation;
        }
    }

    public struct ContactPoint
    {
        internal Vector3 m_Point;
        internal Vector3 m_Normal;

        /// <summary>A point on the touching surfaces.</summary>
        public Vector3 point => m_Point;

        /// <summary>Points away from the other collider.</summary>
        public Vector3 normal => m_Normal;
    }

    /// <summary>What OnCollisionEnter gets: the other side of the contact.</summary>
    public class Collision
    {
        internal ContactPoint[] m_Contacts;
        internal Collider m_Collider;

        public ContactPoint[] contacts => m_Contacts;
        public Collider collider => m_Collider;
        public GameObject gameObject => m_Collider == null ? null : m_Collider.gameObject;
    }
}
