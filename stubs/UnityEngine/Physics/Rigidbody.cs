// Stand-in for Unity's Rigidbody and Rigidbody2D: velocity, gravity and forces, integrated by PhysicsWorld.Step.
namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1 }
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1 }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        // Unity takes a body out of the simulation while its object is inactive; it comes back at rest.
        void OnDisable() { velocity = angularVelocity = Vector3.zero; }
        public float mass = 1f;
        public bool isKinematic;
        Vector3 force;

        public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            if (mode == ForceMode.Force) force += f;
            else velocity += f / mass;
        }

        internal void Integrate(float dt)
        {
            if (!isKinematic)
            {
                velocity += (force / mass + Physics.gravity) * dt;
                transform.position += velocity * dt;
            }
            force = Vector3.zero;
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        void OnDisable() { velocity = Vector2.zero; angularVelocity = 0f; }
        public float gravityScale = 1f;
        public float mass = 1f;
        public RigidbodyType2D bodyType;
        Vector2 force;
        float torque;

        public bool isKinematic { get => bodyType == RigidbodyType2D.Kinematic; set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        public void AddForce(Vector2 f)
        {
            if (bodyType != RigidbodyType2D.Dynamic) return;
            force += f;
        }

        public void AddTorque(float t)
        {
            if (bodyType != RigidbodyType2D.Dynamic) return;
            torque += t;
        }

        // Kinematic 2D bodies still move by their velocity, as in Unity.
        internal void Integrate(float dt)
        {
            if (bodyType == RigidbodyType2D.Dynamic)
            {
                velocity += (force / mass + Physics2D.gravity * gravityScale) * dt;
                angularVelocity += torque / mass * Mathf.Rad2Deg * dt;
            }
            force = Vector2.zero;
            torque = 0f;
            Vector3 p = transform.position;
            if (velocity != Vector2.zero) transform.position = new Vector3(p.x + velocity.x * dt, p.y + velocity.y * dt, p.z);
            if (angularVelocity != 0f) transform.rotation = Quaternion.Euler(0f, 0f, angularVelocity * dt) * transform.rotation;
        }
    }
}
