// Stand-in for Unity's Collision, Collision2D, RaycastHit and RaycastHit2D: what a contact or a ray hit reports.
namespace UnityEngine
{
    public class Collision
    {
        readonly Component owner;
        internal Collision(Collider other) { collider = other; Rigidbody b = other.Body; owner = b != null ? b : other; }
        public Collider collider { get; }
        public Transform transform => owner.transform;
    }

    public class Collision2D
    {
        readonly Component owner;
        internal Collision2D(Collider2D other) { collider = other; Rigidbody2D b = other.attachedRigidbody; owner = b != null ? b : other; }
        public Collider2D collider { get; }
        public GameObject gameObject => owner.gameObject;
        public Transform transform => owner.transform;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform
        {
            get
            {
                if (collider == null) return null;
                Rigidbody b = collider.Body;
                return b != null ? b.transform : collider.transform;
            }
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public float distance { get; internal set; }
    }
}
