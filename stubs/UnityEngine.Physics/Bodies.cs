// Plain stand-in for Unity's rigid bodies, wheel colliders and collision reports, written for this project: state only, no simulation.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public float drag;
        public Vector3 centerOfMass;
        public bool isKinematic;
        public bool detectCollisions = true;
        public float sleepThreshold = 0.005f;

        public Vector3 position
        {
            get => transform.position;
            set => transform.position = value;
        }

        public Quaternion rotation
        {
            get => transform.rotation;
            set => transform.rotation = value;
        }

        public void MovePosition(Vector3 position) => transform.position = position;
        public void MoveRotation(Quaternion rotation) => transform.rotation = rotation;
    }

    public struct WheelHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float forwardSlip;
        public float sidewaysSlip;
        public Collider collider;
    }

    public class WheelCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float mass = 20f;
        public float motorTorque;
        public float brakeTorque;
        public float steerAngle;
        public float rpm;

        // Non-Unity: the ground contact, set by the start or a test (no simulation finds it).
        public bool Grounded;
        public WheelHit GroundHit;

        // Wheels are not hit by rays.
        protected override bool Box(out Vector3 c, out Vector3 s)
        {
            c = s = Vector3.zero;
            return false;
        }

        public bool GetGroundHit(out WheelHit hit)
        {
            hit = Grounded ? GroundHit : default;
            return Grounded;
        }

        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            pos = transform.TransformPoint(center);
            quat = transform.rotation * Quaternion.Euler(0f, steerAngle, 0f);
        }
    }

    // Made by the start or a test to deliver OnCollisionEnter.
    public class Collision
    {
        public Vector3 relativeVelocity;
        public Collider collider;
        public GameObject gameObject => collider != null ? collider.gameObject : null;
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
    }
}
