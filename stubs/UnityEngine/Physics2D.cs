// Stands in for the engine's 2D physics: bodies, colliders, the hinge joint and the Physics2D queries.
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
        None = 0,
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
        public bool freezeRotation { get; set; }
        public RigidbodyConstraints2D constraints { get; set; }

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
            if (m_BodyType == RigidbodyType2D.Dynamic && mass > 0f)
                velocity += force * (Time.fixedDeltaTime / mass);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        public Rigidbody2D attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody2D>(); }
        }

        internal virtual Vector2 HalfSize
        {
            get { return Vector2.zero; }
        }

        public Bounds bounds
        {
            get
            {
                Vector2 s = HalfSize;
                var b = new Bounds(transform.TransformPoint(new Vector3(offset.x - s.x, offset.y - s.y, 0)), Vector3.zero);
                b.Encapsulate(transform.TransformPoint(new Vector3(offset.x + s.x, offset.y - s.y, 0)));
                b.Encapsulate(transform.TransformPoint(new Vector3(offset.x - s.x, offset.y + s.y, 0)));
                b.Encapsulate(transform.TransformPoint(new Vector3(offset.x + s.x, offset.y + s.y, 0)));
                return b;
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1f, 1f);

        internal override Vector2 HalfSize
        {
            get { return size * 0.5f; }
        }
    }

    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1f, 1f);
        public CapsuleDirection2D direction { get; set; }

        internal override Vector2 HalfSize
        {
            get { return size * 0.5f; }
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points { get; set; } = new Vector2[0];

        internal override Vector2 HalfSize
        {
            get
            {
                float x = 0, y = 0;
                foreach (var p in points)
                {
                    x = Mathf.Max(x, Mathf.Abs(p.x - offset.x));
                    y = Mathf.Max(y, Mathf.Abs(p.y - offset.y));
                }
                return new Vector2(x, y);
            }
        }
    }

    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody { get; set; }
    }

    public class AnchoredJoint2D : Joint2D
    {
        public Vector2 anchor { get; set; }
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
        public Vector2 point { get; internal set; }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }

    public static class Physics2D
    {
        public static bool autoSimulation { get; set; } = true;

        public static bool Simulate(float step)
        {
            return true;
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            return null;
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
        {
            return new Collider2D[0];
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            return new RaycastHit2D();
        }

        public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end, int layerMask)
        {
            return new RaycastHit2D[0];
        }

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2)
        {
            IgnoreCollision(collider1, collider2, true);
        }

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore)
        {
        }
    }
}
