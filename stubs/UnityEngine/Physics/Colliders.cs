// Stand-in for Unity's 3D and 2D colliders: shapes that PhysicsWorld tests for overlaps, ray hits and clicks.
namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        internal Rigidbody Body => gameObject.GetComponentInParent<Rigidbody>();
        internal abstract Shape GetShape();
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Shape GetShape() => Shape.Box3(transform, center, size);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override Shape GetShape() => Shape.Sphere3(transform, center, radius);
    }

    public abstract class Collider2D : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector2 offset;
        public Rigidbody2D attachedRigidbody => gameObject.GetComponentInParent<Rigidbody2D>();
        internal abstract Shape GetShape();
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Shape GetShape() => Shape.Box2(transform, offset, size);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Shape GetShape() => Shape.Circle2(transform, offset, radius);
    }
}
