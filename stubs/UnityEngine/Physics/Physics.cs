// Stand-in for Unity's Physics and Physics2D: gravity and ray casts against the live colliders.
namespace UnityEngine
{
    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        // The project's layer collision matrix: "Ignore Smooshy" (the AR targets' projectile) passes through "Smooshy".
        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => layer1 == 8 && layer2 == 11 || layer1 == 11 && layer2 == 8;

        // Nearest hit, triggers included; a ray starting inside a collider does not hit it (as in Unity).
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            bool found = false;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!PhysicsWorld.Live(c) || ((1 << c.gameObject.layer) & layerMask) == 0) continue;
                if (c.GetShape().Ray(ray.origin, ray.direction, out float t, out Vector3 n) && t <= maxDistance)
                {
                    maxDistance = t;
                    hitInfo = new RaycastHit { collider = c, point = ray.GetPoint(t), distance = t };
                    found = true;
                }
            }
            return found;
        }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector2 gravity = new Vector2(0f, -9.81f);

        // Nearest hit. Colliders that contain the origin are not hit: this project ran with Physics2D
        // "Queries Start In Colliders" off (Match3Piece casts from its own collider and expects the neighbour).
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit2D hit = default;
            Vector3 o = origin, d = direction.normalized;
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if (!PhysicsWorld.Live(c) || ((1 << c.gameObject.layer) & layerMask) == 0) continue;
                if (c.GetShape().Ray(o, d, out float t, out Vector3 n) && t <= distance)
                {
                    distance = t;
                    hit = new RaycastHit2D { collider = c, point = origin + (Vector2)d * t, normal = n, distance = t };
                }
            }
            return hit;
        }
    }
}
