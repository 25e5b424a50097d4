// Stand-in for Unity's physics simulation and SendMouseEvents: moves bodies, resolves and reports contacts, sends OnMouse* messages.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    // A collider in world space: a box (centre, half size, rotation) or a sphere. 2D shapes lie at z = 0 with a huge z extent.
    internal struct Shape
    {
        const float Big = 1e6f, Eps = 1e-4f;
        public Vector3 c, h;
        public Quaternion q;
        public float r;
        public bool sphere;

        static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));

        public static Shape Box3(Transform t, Vector3 center, Vector3 size)
        {
            Vector3 s = t.lossyScale;
            return new Shape { c = t.position + t.rotation * Vector3.Scale(center, s), h = Abs(Vector3.Scale(size, s)) * 0.5f, q = t.rotation };
        }
        public static Shape Sphere3(Transform t, Vector3 center, float radius)
        {
            Vector3 s = t.lossyScale, a = Abs(s);
            return new Shape { c = t.position + t.rotation * Vector3.Scale(center, s), r = radius * Math.Max(a.x, Math.Max(a.y, a.z)), q = Quaternion.identity, sphere = true };
        }
        public static Shape Box2(Transform t, Vector2 offset, Vector2 size)
        {
            Vector3 s = t.lossyScale, p = t.position;
            return new Shape { c = new Vector3(p.x + offset.x * s.x, p.y + offset.y * s.y, 0f), h = new Vector3(Math.Abs(size.x * s.x) * 0.5f, Math.Abs(size.y * s.y) * 0.5f, Big), q = Quaternion.identity };
        }
        public static Shape Circle2(Transform t, Vector2 offset, float radius)
        {
            Vector3 s = t.lossyScale, p = t.position;
            return new Shape { c = new Vector3(p.x + offset.x * s.x, p.y + offset.y * s.y, 0f), r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)), q = Quaternion.identity, sphere = true };
        }

        // Half size of the world-axis-aligned box around the shape.
        Vector3 Half()
        {
            if (sphere) return new Vector3(r, r, r);
            if (q == Quaternion.identity) return h;
            return Abs(q * new Vector3(h.x, 0f, 0f)) + Abs(q * new Vector3(0f, h.y, 0f)) + Abs(q * new Vector3(0f, 0f, h.z));
        }

        // Ray (unit direction) against the shape: distance and surface normal; false on a miss or when the origin is inside.
        public bool Ray(Vector3 o, Vector3 d, out float t, out Vector3 n)
        {
            t = 0f; n = Vector3.zero;
            if (sphere)
            {
                Vector3 m = o - c;
                float b = Vector3.Dot(m, d), cc = Vector3.Dot(m, m) - r * r, disc = b * b - cc;
                if (cc <= 0f || b > 0f || disc < 0f) return false;
                t = -b - (float)Math.Sqrt(disc);
                n = (o + d * t - c).normalized;
                return true;
            }
            Quaternion inv = Quaternion.Inverse(q);
            Vector3 lo = inv * (o - c), ld = inv * d;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ld[i]) < 1e-9f) { if (Math.Abs(lo[i]) > h[i]) return false; continue; }
                float t1 = (-h[i] - lo[i]) / ld[i], t2 = (h[i] - lo[i]) / ld[i];
                if (t1 > t2) { float x = t1; t1 = t2; t2 = x; }
                if (t1 > tmin) { tmin = t1; axis = i; }
                tmax = Math.Min(tmax, t2);
            }
            if (axis < 0 || tmin > tmax || tmin < 0f) return false;
            Vector3 ln = Vector3.zero;
            ln[axis] = ld[axis] > 0f ? -1f : 1f;
            t = tmin; n = q * ln;
            return true;
        }

        public bool Contains(Vector3 p)
        {
            if (sphere) return (p - c).sqrMagnitude <= r * r;
            Vector3 l = Quaternion.Inverse(q) * (p - c);
            return Math.Abs(l.x) <= h.x && Math.Abs(l.y) <= h.y && Math.Abs(l.z) <= h.z;
        }

        // Overlap of a and b (touching counts): normal n points from b to a, depth is how far a must move along n to separate.
        public static bool Overlap(Shape a, Shape b, out Vector3 n, out float depth)
        {
            if (a.sphere && b.sphere)
            {
                Vector3 d = a.c - b.c;
                float dist = d.magnitude;
                n = dist > 1e-6f ? d / dist : Vector3.up;
                depth = a.r + b.r - dist;
                return depth >= -Eps;
            }
            if (a.sphere) return SphereBox(a, b, out n, out depth);
            if (b.sphere) { bool hit = SphereBox(b, a, out n, out depth); n = -n; return hit; }
            return BoxBox(a.c, a.Half(), b.c, b.Half(), out n, out depth);
        }

        static bool SphereBox(Shape s, Shape b, out Vector3 n, out float depth)
        {
            Vector3 bh = b.Half(), p = Vector3.Max(b.c - bh, Vector3.Min(b.c + bh, s.c)), d = s.c - p;
            float dist = d.magnitude;
            if (dist < 1e-6f) return BoxBox(s.c, new Vector3(s.r, s.r, s.r), b.c, bh, out n, out depth);
            n = d / dist;
            depth = s.r - dist;
            return depth >= -Eps;
        }

        static bool BoxBox(Vector3 ac, Vector3 ah, Vector3 bc, Vector3 bh, out Vector3 n, out float depth)
        {
            Vector3 d = ac - bc;
            n = Vector3.zero; depth = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float o = ah[i] + bh[i] - Math.Abs(d[i]);
                if (o < -Eps) return false;
                if (o < depth) { depth = o; n = Vector3.zero; n[i] = d[i] >= 0f ? 1f : -1f; }
            }
            return true;
        }
    }

    internal static class PhysicsWorld
    {
        sealed class Entry
        {
            public Component col, body;
            public Shape s;
            public bool trig, dyn;
        }

        sealed class PairComparer : IEqualityComparer<(Component, Component)>
        {
            public bool Equals((Component, Component) x, (Component, Component) y) =>
                (ReferenceEquals(x.Item1, y.Item1) && ReferenceEquals(x.Item2, y.Item2)) || (ReferenceEquals(x.Item1, y.Item2) && ReferenceEquals(x.Item2, y.Item1));
            public int GetHashCode((Component, Component) p) => RuntimeHelpers.GetHashCode(p.Item1) ^ RuntimeHelpers.GetHashCode(p.Item2);
        }

        static readonly HashSet<(Component, Component)> touching3D = new HashSet<(Component, Component)>(new PairComparer());
        static readonly HashSet<(Component, Component)> touching2D = new HashSet<(Component, Component)>(new PairComparer());
        static readonly GameObject[] mouseDownOn = new GameObject[2];

        internal static bool Live(Collider c) => c != null && c.enabled && c.gameObject.activeInHierarchy;
        internal static bool Live(Collider2D c) => c != null && c.enabled && c.gameObject.activeInHierarchy;

        internal static void Clear()
        {
            touching3D.Clear();
            touching2D.Clear();
            mouseDownOn[0] = mouseDownOn[1] = null;
        }

        internal static void Step(float dt)
        {
            foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>())
                if (rb.gameObject.activeInHierarchy) rb.Integrate(dt);
            foreach (Rigidbody2D rb in Object.FindObjectsOfType<Rigidbody2D>())
                if (rb.gameObject.activeInHierarchy) rb.Integrate(dt);

            var list3D = new List<Entry>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!Live(c)) continue;
                Rigidbody b = c.Body;
                list3D.Add(new Entry { col = c, body = b, s = c.GetShape(), trig = c.isTrigger, dyn = b != null && !b.isKinematic });
            }
            Collide(list3D, touching3D, false);

            var list2D = new List<Entry>();
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if (!Live(c)) continue;
                Rigidbody2D b = c.attachedRigidbody;
                list2D.Add(new Entry { col = c, body = b, s = c.GetShape(), trig = c.isTrigger, dyn = b != null && b.bodyType == RigidbodyType2D.Dynamic });
            }
            Collide(list2D, touching2D, true);
        }

        // Pairs with a body on at least one side: triggers report, solid contacts with a dynamic body are pushed apart.
        // Enter messages go out for pairs that were not touching in the previous step (no Stay/Exit: the scripts use none).
        static void Collide(List<Entry> list, HashSet<(Component, Component)> touching, bool is2D)
        {
            var now = new HashSet<(Component, Component)>(touching.Comparer);
            var enters = new List<(Entry, Entry, bool)>();
            for (int i = 0; i < list.Count; i++)
                for (int j = i + 1; j < list.Count; j++)
                {
                    Entry a = list[i], b = list[j];
                    if (a.body == null && b.body == null || a.body != null && ReferenceEquals(a.body, b.body)) continue;
                    if (!is2D && Physics.GetIgnoreLayerCollision(a.col.gameObject.layer, b.col.gameObject.layer)) continue;
                    bool trig = a.trig || b.trig;
                    if (!trig && !a.dyn && !b.dyn) continue;
                    if (!Shape.Overlap(a.s, b.s, out Vector3 n, out float depth)) continue;
                    now.Add((a.col, b.col));
                    if (!trig) Resolve(list, a, b, n, depth);
                    if (!touching.Contains((a.col, b.col))) enters.Add((a, b, trig));
                }
            touching.Clear();
            touching.UnionWith(now);
            foreach ((Entry a, Entry b, bool trig) in enters)
            {
                Send(a, b, trig, is2D);
                Send(b, a, trig, is2D);
            }
        }

        static void Resolve(List<Entry> list, Entry a, Entry b, Vector3 n, float depth)
        {
            float share = a.dyn && b.dyn ? 0.5f : 1f;
            if (a.dyn) Push(list, a.body, n, depth * share);
            if (b.dyn) Push(list, b.body, -n, depth * share);
        }

        // Moves the body out along n and takes away its velocity into the other collider (and a little sliding, as friction).
        static void Push(List<Entry> list, Component body, Vector3 n, float depth)
        {
            if (depth > 0f) body.transform.position += n * depth;
            Vector3 v = body is Rigidbody rb ? rb.velocity : (Vector3)((Rigidbody2D)body).velocity;
            float vn = Vector3.Dot(v, n);
            if (vn < 0f) v = (v - n * vn) * 0.9f;
            if (body is Rigidbody r3) r3.velocity = v; else ((Rigidbody2D)body).velocity = v;
            foreach (Entry e in list)
                if (ReferenceEquals(e.body, body)) e.s = e.col is Collider c ? c.GetShape() : ((Collider2D)e.col).GetShape();
        }

        static void Send(Entry self, Entry other, bool trig, bool is2D)
        {
            string name = (trig ? "OnTriggerEnter" : "OnCollisionEnter") + (is2D ? "2D" : "");
            object arg = trig ? other.col : is2D ? new Collision2D((Collider2D)other.col) : (object)new Collision((Collider)other.col);
            GameObject go = self.col != null ? self.col.gameObject : null;
            if (go != null) go.SendMessage(name, arg, SendMessageOptions.DontRequireReceiver);
            if (self.body != null && self.body.gameObject != go) self.body.gameObject.SendMessage(name, arg, SendMessageOptions.DontRequireReceiver);
        }

        // The object a click at this screen point lands on, as Unity's SendMouseEvents finds it: [0] through 3D colliders
        // (the body's object when the collider has one), [1] through 2D colliders where the camera ray crosses their plane.
        internal static GameObject[] PointerTargets(Vector3 screenPosition)
        {
            var hits = new GameObject[2];
            Camera cam = Camera.main;
            if (cam == null) return hits;
            Ray ray = cam.ScreenPointToRay(screenPosition);
            float far = cam.farClipPlane - cam.nearClipPlane;
            if (Physics.Raycast(ray, out RaycastHit hit, far)) hits[0] = hit.transform.gameObject;
            Vector3 o = ray.origin, d = ray.direction;
            if (Math.Abs(d.z) < 1e-6f) return hits;
            float best = far;
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if (!Live(c) || ((1 << c.gameObject.layer) & Physics2D.DefaultRaycastLayers) == 0) continue;
                float t = (c.transform.position.z - o.z) / d.z;
                Vector3 p = o + d * t;
                p.z = 0f;
                if (t < 0f || t > best || !c.GetShape().Contains(p)) continue;
                best = t;
                Rigidbody2D b = c.attachedRigidbody;
                hits[1] = b != null ? b.gameObject : c.gameObject;
            }
            return hits;
        }

        internal static void SendMouseEvents()
        {
            GameObject[] hits = Input.GetMouseButtonDown(0) ? PointerTargets(Input.mousePosition) : null;
            for (int i = 0; i < 2; i++)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    mouseDownOn[i] = hits[i];
                    if (hits[i] != null) hits[i].SendMessage("OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
                }
                else if (!Input.GetMouseButton(0))
                {
                    if (mouseDownOn[i] != null) mouseDownOn[i].SendMessage("OnMouseUp", null, SendMessageOptions.DontRequireReceiver);
                    mouseDownOn[i] = null;
                }
                else if (mouseDownOn[i] != null) mouseDownOn[i].SendMessage("OnMouseDrag", null, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
