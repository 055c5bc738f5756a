// Stand-in for the Unity engine's Collider, BoxCollider and Rigidbody: they keep their settings;
// there is no physics simulation (AddRelativeTorque adds to angularVelocity directly).
namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] Vector3 m_Size = Vector3.one;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public Vector3 size { get { return m_Size; } set { m_Size = value; } }
    }

    public class Rigidbody : Component
    {
        public Vector3 angularVelocity { get; set; }
        public float maxAngularVelocity { get; set; } = 7f;

        // The game only turns with ForceMode.Acceleration: the torque times the fixed time step.
        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
            SetAngular(angularVelocity + transform.TransformDirection(torque) * Time.fixedDeltaTime);
        }

        void SetAngular(Vector3 v)
        {
            if (v.magnitude > maxAngularVelocity) v = v.normalized * maxAngularVelocity;
            angularVelocity = v;
        }
    }

    public enum ForceMode
    {
        Acceleration = 5,
    }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            extents = size * 0.5f;
        }

        public Vector3 size { get { return extents * 2f; } set { extents = value * 0.5f; } }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }
    }
}
