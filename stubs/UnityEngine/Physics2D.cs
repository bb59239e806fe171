// Stands in for the engine's 2D physics: bodies, colliders, the hinge joint, contacts with their messages and
// the Physics2D queries. Shapes are convex hulls in world space (capsules as 10-gons); rotation is driven only
// by angularVelocity, so contacts and joints exchange linear momentum (taken at the point's velocity). Contacts
// carry the engine's default friction (0.4, colliders have no material). No bounce, no other joints.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic = 0,
        Kinematic = 1,
        Static = 2,
    }

    public enum RigidbodyConstraints2D
    {
        FreezeRotation = 4,
    }

    public enum CapsuleDirection2D
    {
        Vertical = 0,
        Horizontal = 1,
    }

    public class Rigidbody2D : Component
    {
        internal RigidbodyType2D m_BodyType;
        internal bool m_Simulated = true;

        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float gravityScale { get; set; } = 1f;
        public RigidbodyConstraints2D constraints { get; set; }

        public bool freezeRotation
        {
            get { return (constraints & RigidbodyConstraints2D.FreezeRotation) != 0; }
            set { constraints = value ? constraints | RigidbodyConstraints2D.FreezeRotation : constraints & ~RigidbodyConstraints2D.FreezeRotation; }
        }

        public RigidbodyType2D bodyType
        {
            get { return m_BodyType; }
            set { m_BodyType = value; }
        }

        public bool isKinematic
        {
            get { return m_BodyType == RigidbodyType2D.Kinematic; }
            set { m_BodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }

        public bool simulated
        {
            get { return m_Simulated; }
            set { m_Simulated = value; }
        }

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        public float rotation
        {
            get { return transform.eulerAngles.z; }
            set { transform.rotation = Quaternion.Euler(0, 0, value); }
        }

        public void AddForce(Vector2 force)
        {
            if (m_BodyType == RigidbodyType2D.Dynamic)
                velocity += force * (Time.fixedDeltaTime / Mathf.Max(mass, 1e-4f));
        }

        internal bool InSim
        {
            get { return m_Simulated && !m_Destroyed && m_GameObject.m_ActiveCached; }
        }

        internal float InvMass
        {
            get { return m_BodyType == RigidbodyType2D.Dynamic && InSim ? 1f / Mathf.Max(mass, 1e-4f) : 0f; }
        }

        // Velocity of the world point p moving with the body.
        internal Vector2 PointVelocity(Vector2 p)
        {
            if (m_BodyType == RigidbodyType2D.Static || !InSim)
                return Vector2.zero;
            float w = freezeRotation ? 0f : angularVelocity * Physics2D.Deg2Rad;
            Vector2 r = p - position;
            return velocity + new Vector2(-w * r.y, w * r.x);
        }

        internal override void HostEnable()
        {
            Physics2D.Register(Physics2D.s_Bodies, this);
        }

        internal override void HostDisable()
        {
            Physics2D.s_Bodies.Remove(this);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.m_Parent)
                    foreach (var c in t.m_GameObject.m_Components)
                        if (c is Rigidbody2D rb && !rb.m_Destroyed)
                            return rb;
                return null;
            }
        }

        // The shape's convex outline in the collider's local space, offset included.
        internal virtual Vector2[] LocalOutline()
        {
            return new Vector2[0];
        }

        // The outline in world space, counter-clockwise.
        internal Vector2[] WorldHull()
        {
            Transform t = transform;
            Vector2 o = t.TransformPoint(Vector3.zero);
            Vector2 ex = (Vector2)t.TransformPoint(Vector3.right) - o, ey = (Vector2)t.TransformPoint(Vector3.up) - o;
            var pts = LocalOutline();
            for (int i = 0; i < pts.Length; i++)
                pts[i] = o + ex * pts[i].x + ey * pts[i].y;
            if (Vector2.Cross(ex, ey) < 0f)
                Array.Reverse(pts);
            return pts;
        }

        public Bounds bounds
        {
            get
            {
                var hull = WorldHull();
                float z = transform.position.z;
                var b = new Bounds(hull.Length > 0 ? new Vector3(hull[0].x, hull[0].y, z) : transform.position, Vector3.zero);
                foreach (var p in hull)
                    b.Encapsulate(new Vector3(p.x, p.y, z));
                return b;
            }
        }

        // Enabled, active in the scene and not on an unsimulated body; rb is the attached body.
        internal bool InSim(out Rigidbody2D rb)
        {
            rb = null;
            if (!enabled || m_Destroyed || !m_GameObject.m_ActiveCached)
                return false;
            rb = attachedRigidbody;
            return rb == null || rb.m_Simulated;
        }

        internal override void HostEnable()
        {
            Physics2D.Register(Physics2D.s_Colliders, this);
        }

        internal override void HostDisable()
        {
            Physics2D.s_Colliders.Remove(this);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1f, 1f);

        internal override Vector2[] LocalOutline()
        {
            Vector2 h = size * 0.5f, o = offset;
            return new[] { o - h, o + new Vector2(h.x, -h.y), o + h, o + new Vector2(-h.x, h.y) };
        }
    }

    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1f, 1f);
        public CapsuleDirection2D direction { get; set; }

        // Two half circles of five points each, at the ends of the capsule's straight part.
        internal override Vector2[] LocalOutline()
        {
            bool vertical = direction == CapsuleDirection2D.Vertical;
            float r = (vertical ? size.x : size.y) * 0.5f;
            float half = Mathf.Max(0f, (vertical ? size.y : size.x) * 0.5f - r);
            Vector2 axis = vertical ? Vector2.up : Vector2.right;
            var pts = new Vector2[10];
            for (int k = 0; k < 10; k++)
            {
                double a = ((k < 5 ? k : k - 1) * 45 - (vertical ? 0 : 90)) * Math.PI / 180.0;
                pts[k] = offset + axis * (k < 5 ? half : -half) + new Vector2((float)Math.Cos(a), (float)Math.Sin(a)) * r;
            }
            return pts;
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points { get; set; } = new Vector2[0];

        internal override Vector2[] LocalOutline()
        {
            var pts = new List<Vector2>();
            foreach (var p in points ?? new Vector2[0])
                pts.Add(p + offset);
            return Physics2D.Hull(pts);
        }
    }

    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody { get; set; }

        internal override void HostEnable()
        {
            Physics2D.Register(Physics2D.s_Joints, this);
        }

        internal override void HostDisable()
        {
            Physics2D.s_Joints.Remove(this);
        }
    }

    public class AnchoredJoint2D : Joint2D
    {
        // anchor: a point in the body (zero: its origin).
        internal Vector2 anchor { get; set; }
        public Vector2 connectedAnchor { get; set; }
    }

    public class HingeJoint2D : AnchoredJoint2D
    {
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
    }

    public class Collision2D
    {
        internal ContactPoint2D[] m_Contacts = new ContactPoint2D[0];

        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Vector2 relativeVelocity { get; internal set; }

        public ContactPoint2D[] contacts
        {
            get { return m_Contacts; }
        }

        public int GetContacts(ContactPoint2D[] contacts)
        {
            int n = Mathf.Min(contacts.Length, m_Contacts.Length);
            for (int i = 0; i < n; i++)
                contacts[i] = m_Contacts[i];
            return n;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }

    public static class Physics2D
    {
        internal const float Deg2Rad = (float)(Math.PI / 180.0);
        const float Skin = 0.01f;
        const int Iterations = 8;
        const float Friction = 0.4f;
        static readonly Vector2 s_Gravity = new Vector2(0f, -9.81f);

        internal static readonly List<Rigidbody2D> s_Bodies = new List<Rigidbody2D>();
        internal static readonly List<Collider2D> s_Colliders = new List<Collider2D>();
        internal static readonly List<Joint2D> s_Joints = new List<Joint2D>();
        static readonly HashSet<long> s_Ignored = new HashSet<long>();
        static readonly int[] s_LayerIgnore = new int[32];
        static Dictionary<long, Contact> s_Touching = new Dictionary<long, Contact>();

        sealed class Shape
        {
            public Collider2D c;
            public Rigidbody2D rb;
            public Vector2[] pts;
            public Vector2 min, max;
            public bool dynamic, moving;

            public void Translate(Vector2 d)
            {
                for (int i = 0; i < pts.Length; i++)
                    pts[i] += d;
                min += d;
                max += d;
            }
        }

        sealed class Contact
        {
            public Shape a, b;
            public Vector2 normal, relative, at;
            public Vector2[] points;
            public bool trigger;
        }

        static Physics2D()
        {
            EngineHost.Resetting += () =>
            {
                s_Bodies.Clear();
                s_Colliders.Clear();
                s_Joints.Clear();
                s_Ignored.Clear();
                Array.Clear(s_LayerIgnore, 0, 32);
                s_Touching.Clear();
                autoSimulation = true;
            };
        }

        internal static void Register<T>(List<T> list, T item)
        {
            if (!list.Contains(item))
                list.Add(item);
        }

        public static bool autoSimulation { get; set; } = true;

        /// <summary>Host's part (the engine's collision matrix): all layer pairs collide until ignored.</summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            foreach (var (a, b) in new[] { (layer1, layer2), (layer2, layer1) })
                s_LayerIgnore[a] = ignore ? s_LayerIgnore[a] | (1 << b) : s_LayerIgnore[a] & ~(1 << b);
        }

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2)
        {
            IgnoreCollision(collider1, collider2, true);
        }

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore)
        {
            if (!collider1 || !collider2)
                return;
            if (ignore)
                s_Ignored.Add(Key(collider1, collider2));
            else
                s_Ignored.Remove(Key(collider1, collider2));
        }

        static long Key(Collider2D a, Collider2D b)
        {
            return a.m_Id < b.m_Id ? ((long)a.m_Id << 32) | (uint)b.m_Id : ((long)b.m_Id << 32) | (uint)a.m_Id;
        }

        // ---------------------------------------------------------------- the step

        public static bool Simulate(float step)
        {
            if (step <= 0f)
                return false;
            foreach (var rb in s_Bodies.ToArray())
            {
                if (!rb.m_Simulated || rb.m_Destroyed || rb.m_BodyType == RigidbodyType2D.Static)
                    continue;
                if (rb.m_BodyType == RigidbodyType2D.Dynamic)
                    rb.velocity += s_Gravity * (rb.gravityScale * step);
                rb.position += rb.velocity * step;
                if (!rb.freezeRotation && rb.angularVelocity != 0f)
                    rb.transform.rotation = Quaternion.AngleAxis(rb.angularVelocity * step, Vector3.forward) * rb.transform.rotation;
            }

            var shapes = new List<Shape>();
            var byBody = new Dictionary<Rigidbody2D, List<Shape>>();
            foreach (var c in s_Colliders)
            {
                if (!c.InSim(out var rb))
                    continue;
                var s = new Shape { c = c, rb = rb, pts = c.WorldHull() };
                if (s.pts.Length == 0)
                    continue;
                s.dynamic = rb != null && rb.m_BodyType == RigidbodyType2D.Dynamic;
                s.moving = rb != null && rb.m_BodyType != RigidbodyType2D.Static;
                Box(s.pts, out s.min, out s.max);
                shapes.Add(s);
                if (rb != null)
                {
                    if (!byBody.TryGetValue(rb, out var list))
                        byBody[rb] = list = new List<Shape>();
                    list.Add(s);
                }
            }
            var joints = new List<HingeJoint2D>();
            var joined = new HashSet<(Rigidbody2D, Rigidbody2D)>();
            foreach (var j in s_Joints)
            {
                var rb = j.GetComponent<Rigidbody2D>();
                if (j is HingeJoint2D h && j.enabled && rb != null && rb.InSim && j.connectedBody && j.connectedBody != rb)
                {
                    joints.Add(h);
                    joined.Add((rb, j.connectedBody));
                    joined.Add((j.connectedBody, rb));
                }
            }

            var now = new Dictionary<long, Contact>();
            shapes.Sort((p, q) => p.min.x.CompareTo(q.min.x));
            for (int it = 0, busy = 1; it < Iterations && busy > 0; it++)
            {
                busy = SolveJoints(joints, byBody) ? 1 : 0;
                for (int i = 1; i < shapes.Count; i++)
                    for (int k = i; k > 0 && shapes[k - 1].min.x > shapes[k].min.x; k--)
                        (shapes[k - 1], shapes[k]) = (shapes[k], shapes[k - 1]);
                for (int i = 0; i < shapes.Count; i++)
                {
                    var a = shapes[i];
                    for (int k = i + 1; k < shapes.Count && shapes[k].min.x <= a.max.x + Skin; k++)
                    {
                        var b = shapes[k];
                        if (b.min.y > a.max.y + Skin || a.min.y > b.max.y + Skin || !Pairs(a, b, joined))
                            continue;
                        bool trigger = a.c.isTrigger || b.c.isTrigger;
                        if (!Sat(a.pts, b.pts, out Vector2 n, out float depth) || depth <= (trigger ? 0f : -Skin))
                            continue;
                        long key = Key(a.c, b.c);
                        if (!now.TryGetValue(key, out var ct))
                        {
                            bool first = a.c.m_Id < b.c.m_Id;
                            var pts = ContactPoints(a.pts, b.pts, n);
                            now[key] = ct = new Contact { a = first ? a : b, b = first ? b : a, normal = first ? n : -n, points = pts, at = Mean(pts), trigger = trigger };
                            ct.relative = Velocity(ct.b.rb, ct.at) - Velocity(ct.a.rb, ct.at);
                        }
                        if (!trigger && depth > 1e-5f && Resolve(a, b, n, depth, ct.at, byBody))
                            busy++;
                    }
                }
            }
            SolveJoints(joints, byBody);
            Dispatch(now);
            return true;
        }

        static Vector2 Velocity(Rigidbody2D rb, Vector2 p)
        {
            return rb == null ? Vector2.zero : rb.PointVelocity(p);
        }

        static bool Pairs(Shape a, Shape b, HashSet<(Rigidbody2D, Rigidbody2D)> joined)
        {
            if (a.rb != null && a.rb == b.rb)
                return false;
            if (a.c.isTrigger || b.c.isTrigger ? !a.moving && !b.moving : !a.dynamic && !b.dynamic)
                return false;
            if ((s_LayerIgnore[a.c.gameObject.layer & 31] & (1 << (b.c.gameObject.layer & 31))) != 0)
                return false;
            if (s_Ignored.Contains(Key(a.c, b.c)))
                return false;
            return a.rb == null || b.rb == null || !joined.Contains((a.rb, b.rb));
        }

        static void Move(Rigidbody2D rb, Vector2 d, Dictionary<Rigidbody2D, List<Shape>> byBody)
        {
            if (rb == null || d.sqrMagnitude == 0f)
                return;
            rb.position += d;
            if (byBody.TryGetValue(rb, out var list))
                foreach (var s in list)
                    s.Translate(d);
        }

        // Pushes the bodies apart along n (from a towards b) and removes their closing speed at p, and with it their
        // sliding speed at p up to Friction times that change, by inverse mass.
        static bool Resolve(Shape a, Shape b, Vector2 n, float depth, Vector2 p, Dictionary<Rigidbody2D, List<Shape>> byBody)
        {
            float wa = a.rb == null ? 0f : a.rb.InvMass, wb = b.rb == null ? 0f : b.rb.InvMass, w = wa + wb;
            if (w <= 0f)
                return false;
            Move(a.rb, n * (-depth * wa / w), byBody);
            Move(b.rb, n * (depth * wb / w), byBody);
            Vector2 dv = Velocity(b.rb, p) - Velocity(a.rb, p);
            float vn = Vector2.Dot(dv, n);
            if (vn >= 0f)
                return true;
            Vector2 slide = dv - n * vn;
            float vt = slide.magnitude;
            Vector2 change = n * vn + (vt > 0f ? slide * (Math.Min(vt, -vn * Friction) / vt) : Vector2.zero);
            if (wa > 0f)
                a.rb.velocity += change * (wa / w);
            if (wb > 0f)
                b.rb.velocity -= change * (wb / w);
            return true;
        }

        // Puts each joint's anchor on its connected body's anchor and matches the two anchors' velocities; true if
        // that changed anything.
        static bool SolveJoints(List<HingeJoint2D> joints, Dictionary<Rigidbody2D, List<Shape>> byBody)
        {
            bool changed = false;
            foreach (var j in joints)
            {
                Rigidbody2D a = j.GetComponent<Rigidbody2D>(), b = j.connectedBody;
                float wa = a.InvMass, wb = b.InvMass, w = wa + wb;
                if (w <= 0f)
                    continue;
                Vector2 pa = a.transform.TransformPoint(j.anchor), pb = b.transform.TransformPoint(j.connectedAnchor);
                Vector2 dv = b.PointVelocity(pb) - a.PointVelocity(pa);
                changed |= (pb - pa).sqrMagnitude > 1e-10f || dv.sqrMagnitude > 1e-8f;
                Move(a, (pb - pa) * (wa / w), byBody);
                Move(b, (pa - pb) * (wb / w), byBody);
                if (wa > 0f)
                    a.velocity += dv * (wa / w);
                if (wb > 0f)
                    b.velocity -= dv * (wb / w);
            }
            return changed;
        }

        // Enter the first step a pair touches, Stay while it does, Exit when it stops; to both sides.
        static void Dispatch(Dictionary<long, Contact> now)
        {
            var events = new List<(string, Contact)>();
            foreach (var kv in s_Touching)
                if (!now.ContainsKey(kv.Key))
                    events.Add(("Exit", kv.Value));
            foreach (var kv in now)
                events.Add((s_Touching.ContainsKey(kv.Key) ? "Stay" : "Enter", kv.Value));
            s_Touching = now;
            foreach (var (kind, ct) in events)
            {
                string name = "On" + (ct.trigger ? "Trigger" : "Collision") + kind + "2D";
                for (int side = 0; side < 2; side++)
                {
                    Shape self = side == 0 ? ct.a : ct.b, other = side == 0 ? ct.b : ct.a;
                    object arg = other.c;
                    if (!ct.trigger)
                    {
                        Vector2 normal = side == 0 ? -ct.normal : ct.normal;
                        var col = new Collision2D { collider = other.c, otherCollider = self.c, relativeVelocity = side == 0 ? ct.relative : -ct.relative };
                        if (kind != "Exit")
                            col.m_Contacts = Array.ConvertAll(ct.points, p => new ContactPoint2D { point = p, normal = normal });
                        arg = col;
                    }
                    Send(self.c.gameObject, name, arg);
                    if (self.rb != null && self.rb.gameObject != self.c.gameObject)
                        Send(self.rb.gameObject, name, arg);
                }
            }
        }

        static void Send(GameObject go, string name, object arg)
        {
            if (go != null && !go.m_Destroyed && go.m_ActiveCached)
                EngineHost.SendMessage(go, name, arg);
        }

        // ---------------------------------------------------------------- geometry

        internal static Vector2[] Hull(List<Vector2> p)
        {
            p.Sort((a, b) => a.x != b.x ? a.x.CompareTo(b.x) : a.y.CompareTo(b.y));
            if (p.Count < 3)
                return p.ToArray();
            var h = new Vector2[2 * p.Count];
            int k = 0;
            for (int i = 0; i < p.Count; i++)
            {
                while (k >= 2 && Vector2.Cross(h[k - 1] - h[k - 2], p[i] - h[k - 2]) <= 1e-9f)
                    k--;
                h[k++] = p[i];
            }
            for (int i = p.Count - 2, lower = k + 1; i >= 0; i--)
            {
                while (k >= lower && Vector2.Cross(h[k - 1] - h[k - 2], p[i] - h[k - 2]) <= 1e-9f)
                    k--;
                h[k++] = p[i];
            }
            Array.Resize(ref h, Math.Max(k - 1, 1));
            return h;
        }

        static void Box(Vector2[] pts, out Vector2 min, out Vector2 max)
        {
            min = max = pts[0];
            foreach (var p in pts)
            {
                min = new Vector2(Math.Min(min.x, p.x), Math.Min(min.y, p.y));
                max = new Vector2(Math.Max(max.x, p.x), Math.Max(max.y, p.y));
            }
        }

        static void Project(Vector2[] pts, Vector2 axis, out float min, out float max)
        {
            min = float.MaxValue;
            max = float.MinValue;
            foreach (var p in pts)
            {
                float d = Vector2.Dot(p, axis);
                min = Math.Min(min, d);
                max = Math.Max(max, d);
            }
        }

        // Separating axes of two convex hulls: n is the axis of least overlap, from a towards b; depth < 0 is a gap.
        static bool Sat(Vector2[] a, Vector2[] b, out Vector2 n, out float depth)
        {
            n = Vector2.zero;
            depth = float.MaxValue;
            foreach (var poly in new[] { a, b })
            {
                for (int i = 0; i < poly.Length && poly.Length > 1; i++)
                {
                    Vector2 e = poly[(i + 1) % poly.Length] - poly[i];
                    if (e.sqrMagnitude < 1e-12f)
                        continue;
                    Vector2 axis = new Vector2(e.y, -e.x).normalized;
                    Project(a, axis, out float amin, out float amax);
                    Project(b, axis, out float bmin, out float bmax);
                    if (Math.Min(amax - bmin, bmax - amin) < depth)
                    {
                        depth = Math.Min(amax - bmin, bmax - amin);
                        n = amax - bmin <= bmax - amin ? axis : -axis;
                    }
                }
            }
            return n != Vector2.zero;
        }

        static bool Inside(Vector2[] poly, Vector2 p, float tol)
        {
            if (poly.Length < 3)
                return false;
            for (int i = 0; i < poly.Length; i++)
            {
                Vector2 e = poly[(i + 1) % poly.Length] - poly[i];
                if (Vector2.Cross(e, p - poly[i]) < -tol * e.magnitude)
                    return false;
            }
            return true;
        }

        static bool Intersect(Vector2 p, Vector2 p2, Vector2 q, Vector2 q2, out float t)
        {
            Vector2 r = p2 - p, s = q2 - q;
            float d = Vector2.Cross(r, s);
            t = d == 0f ? -1f : Vector2.Cross(q - p, s) / d;
            float u = d == 0f ? -1f : Vector2.Cross(q - p, r) / d;
            return t >= 0f && t <= 1f && u >= 0f && u <= 1f;
        }

        // Corners of the overlap (vertices inside the other hull, edge crossings); the two outermost across n.
        static Vector2[] ContactPoints(Vector2[] a, Vector2[] b, Vector2 n)
        {
            var all = new List<Vector2>();
            foreach (var (x, y) in new[] { (a, b), (b, a) })
                foreach (var p in x)
                    if (Inside(y, p, Skin))
                        all.Add(p);
            for (int i = 0; i < a.Length; i++)
                for (int k = 0; k < b.Length; k++)
                    if (Intersect(a[i], a[(i + 1) % a.Length], b[k], b[(k + 1) % b.Length], out float t))
                        all.Add(a[i] + (a[(i + 1) % a.Length] - a[i]) * t);
            if (all.Count == 0)
                all.Add((Support(a, n) + Support(b, -n)) * 0.5f);
            Vector2 tan = new Vector2(-n.y, n.x), lo = all[0], hi = all[0];
            foreach (var p in all)
            {
                if (Vector2.Dot(p, tan) < Vector2.Dot(lo, tan))
                    lo = p;
                if (Vector2.Dot(p, tan) > Vector2.Dot(hi, tan))
                    hi = p;
            }
            return (hi - lo).sqrMagnitude < 1e-8f ? new[] { lo } : new[] { lo, hi };
        }

        static Vector2 Support(Vector2[] poly, Vector2 dir)
        {
            Vector2 best = poly[0];
            foreach (var p in poly)
                if (Vector2.Dot(p, dir) > Vector2.Dot(best, dir))
                    best = p;
            return best;
        }

        static Vector2 Mean(Vector2[] pts)
        {
            Vector2 s = Vector2.zero;
            foreach (var p in pts)
                s += p;
            return s / pts.Length;
        }

        // ---------------------------------------------------------------- queries (triggers included)

        static IEnumerable<(Collider2D, Vector2[])> Candidates(int layerMask)
        {
            foreach (var c in s_Colliders.ToArray())
                if ((layerMask & (1 << (c.gameObject.layer & 31))) != 0 && c.InSim(out _))
                {
                    var hull = c.WorldHull();
                    if (hull.Length > 0)
                        yield return (c, hull);
                }
        }

        static float CircleGap(Vector2[] poly, Vector2 c)
        {
            if (Inside(poly, c, 0f))
                return 0f;
            float best = float.MaxValue;
            for (int i = 0; i < poly.Length; i++)
            {
                Vector2 p = poly[i], e = poly[(i + 1) % poly.Length] - p;
                float t = e.sqrMagnitude > 0f ? Mathf.Clamp01(Vector2.Dot(c - p, e) / e.sqrMagnitude) : 0f;
                best = Math.Min(best, (p + e * t - c).magnitude);
            }
            return best;
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            var all = OverlapCircleAll(point, radius, layerMask);
            return all.Length > 0 ? all[0] : null;
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
        {
            var hits = new List<Collider2D>();
            foreach (var (c, hull) in Candidates(layerMask))
                if (CircleGap(hull, point) <= radius)
                    hits.Add(c);
            return hits.ToArray();
        }

        // Every collider the segment from start to end enters (or starts in), nearest first.
        static List<(float, RaycastHit2D)> Cast(Vector2 start, Vector2 end, int layerMask)
        {
            var hits = new List<(float, RaycastHit2D)>();
            foreach (var (c, hull) in Candidates(layerMask))
            {
                float best = Inside(hull, start, 0f) ? 0f : float.MaxValue;
                for (int i = 0; i < hull.Length && best > 0f; i++)
                    if (Intersect(start, end, hull[i], hull[(i + 1) % hull.Length], out float t))
                        best = Math.Min(best, t);
                if (best <= 1f)
                    hits.Add((best, new RaycastHit2D { collider = c }));
            }
            hits.Sort((x, y) => x.Item1.CompareTo(y.Item1));
            return hits;
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hits = Cast(origin, origin + direction.normalized * Math.Min(distance, 1e6f), layerMask);
            return hits.Count > 0 ? hits[0].Item2 : new RaycastHit2D();
        }

        public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end, int layerMask)
        {
            return Cast(start, end, layerMask).ConvertAll(h => h.Item2).ToArray();
        }
    }
}
