// Stand-in for the Unity engine: plain 2D physics. Bodies integrate gravity and velocity; overlapping colliders raise
// OnTriggerEnter2D / OnCollisionEnter2D once per new contact; a dynamic body's solid collider is then pushed out of
// the solid colliders of static or kinematic bodies, or of no body, and loses its velocity into them (no bounce, no
// friction). Area effectors push the bodies inside them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Mimics Unity's 2D physics with a fixed step. Physics2D.Step runs the area effectors, then
    /// moves each simulated body, then tests every pair of enabled colliders to raise messages for
    /// new contacts. Last, it pushes dynamic bodies out of non-dynamic solids.
    /// </summary>
    public enum RigidbodyType2D
    {
        Dynamic = 0,
        Kinematic = 1,
        Static = 2
    }

    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezePosition = 3,
        FreezeRotation = 4
    }

    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1
    }

    public class Rigidbody2D : Component
    {
        [SerializeField] Vector2 m_Velocity;
        [SerializeField] Vector2 m_Force;
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public float gravityScale = 1;
        public float mass = 1;
        /// <summary>Linear damping, as Box2D applies it to dynamic bodies: each step velocity *= 1 / (1 + dt * drag).</summary>
        public float drag;
        public float angularVelocity;
        public bool simulated = true;
        public RigidbodyConstraints2D constraints;

        public Vector2 velocity
        {
            get => m_Velocity;
            set => m_Velocity = value;
        }

        public bool freezeRotation
        {
            get => (constraints & RigidbodyConstraints2D.FreezeRotation) != 0;
            set => constraints = value ? constraints | RigidbodyConstraints2D.FreezeRotation : constraints & ~RigidbodyConstraints2D.FreezeRotation;
        }

        public float rotation => transform.eulerAngles.z;

        public void MoveRotation(float angle)
        {
            Vector3 e = transform.eulerAngles;
            transform.eulerAngles = new Vector3(e.x, e.y, angle);
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse)
            {
                m_Velocity += force / mass;
            }
            else
            {
                m_Force += force;
            }
        }

        internal void Step(float dt)
        {
            if (bodyType == RigidbodyType2D.Dynamic)
            {
                m_Velocity += (Physics2D.gravity * gravityScale + m_Force / mass) * dt;
                m_Velocity *= 1 / (1 + dt * drag);
            }
            m_Force = Vector2.zero;
            if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0)
            {
                m_Velocity.x = 0;
            }
            if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0)
            {
                m_Velocity.y = 0;
            }
            if (bodyType != RigidbodyType2D.Static)
            {
                transform.position += (Vector3)(m_Velocity * dt);
                if (!freezeRotation && angularVelocity != 0)
                {
                    MoveRotation(rotation + angularVelocity * dt);
                }
            }
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public bool usedByEffector;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody => gameObject.GetComponentInParent<Rigidbody2D>();

        /// <summary>The world shape: a polygon or polyline, or a circle.</summary>
        internal virtual Vector2[] WorldPoints => new Vector2[0];
        internal virtual bool Closed => true;
        internal virtual float Radius => 0;

        public Bounds bounds
        {
            get
            {
                Vector2[] p = WorldPoints;
                float r = Radius;
                float minX = p.Min(v => v.x) - r, maxX = p.Max(v => v.x) + r, minY = p.Min(v => v.y) - r, maxY = p.Max(v => v.y) + r;
                return new Bounds(new Vector3((minX + maxX) / 2, (minY + maxY) / 2, transform.position.z), new Vector3(maxX - minX, maxY - minY));
            }
        }

        protected Vector2[] ToWorld(IEnumerable<Vector2> local) => local.Select(p => (Vector2)transform.TransformPoint(p + offset)).ToArray();

        /// <summary>
        /// A point within 0.05 units of the shape also counts as inside here, whereas Unity's
        /// OverlapPoint tests the exact shape.
        /// </summary>
        public bool OverlapPoint(Vector2 point) => Physics2D.Overlaps(this, new[] { point }, false, 0.05f);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Vector2[] WorldPoints
        {
            get
            {
                float x = size.x / 2, y = size.y / 2;
                return ToWorld(new[] { new Vector2(-x, -y), new Vector2(x, -y), new Vector2(x, y), new Vector2(-x, y) });
            }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override Vector2[] WorldPoints => ToWorld(new[] { Vector2.zero });

        internal override float Radius => radius * Math.Max(Math.Abs(transform.lossyScale.x), Math.Abs(transform.lossyScale.y));
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };

        internal override Vector2[] WorldPoints => ToWorld(points);
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };

        internal override Vector2[] WorldPoints => ToWorld(points);
        internal override bool Closed => false;
    }

    /// <summary>
    /// Pushes each dynamic body whose collider overlaps this object's collider (one with usedByEffector) with a force
    /// of forceMagnitude at forceAngle degrees, local to the effector's rotation, every fixed step.
    /// </summary>
    public class AreaEffector2D : Behaviour
    {
        /// <summary>
        /// The angle is always taken relative to the effector's rotation. Unity's useGlobalAngle,
        /// force variation, drag and collider mask have no counterpart here.
        /// </summary>
        public float forceAngle;
        public float forceMagnitude;

        internal void Apply()
        {
            Collider2D area = GetComponents<Collider2D>().FirstOrDefault(c => c.enabled && c.usedByEffector);
            if (!isActiveAndEnabled || area == null)
            {
                return;
            }
            float angle = (forceAngle + transform.eulerAngles.z) * Mathf.Deg2Rad;
            var force = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * forceMagnitude;
            foreach (Rigidbody2D rb in Object.FindObjectsOfType<Rigidbody2D>())
            {
                if (rb.simulated && rb.bodyType == RigidbodyType2D.Dynamic
                    && rb.GetComponents<Collider2D>().Any(c => c.enabled && Physics2D.Overlaps(c, area.WorldPoints, area.Closed, area.Radius)))
                {
                    rb.AddForce(force);
                }
            }
        }
    }

    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
    }

    public class HingeJoint2D : Joint2D
    {
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        internal static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        static Collider2D[] LiveColliders() =>
            Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled).ToArray();

        public static Collider2D[] OverlapPointAll(Vector2 point) => LiveColliders().Where(c => c.OverlapPoint(point)).ToArray();

        internal static void Step(float dt)
        {
            foreach (AreaEffector2D effector in Object.FindObjectsOfType<AreaEffector2D>())
            {
                effector.Apply();
            }
            foreach (Rigidbody2D rb in Object.FindObjectsOfType<Rigidbody2D>())
            {
                if (rb.simulated)
                {
                    rb.Step(dt);
                }
            }
            Collider2D[] all = LiveColliders();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Length; i++)
            {
                for (int j = i + 1; j < all.Length; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    // Here any overlapping pair with a simulated body on one side raises an enter
                    // message, including kinematic against static or kinematic. Unity reports such
                    // collisions only with useFullKinematicContacts on, though triggers still
                    // fire.
                    if ((ra == null || !ra.simulated) && (rb == null || !rb.simulated) || (ra != null && ra == rb))
                    {
                        continue;
                    }
                    if (Overlaps(a, b.WorldPoints, b.Closed, b.Radius))
                    {
                        now.Add((a, b));
                    }
                }
            }
            foreach (var pair in now)
            {
                if (!contacts.Contains(pair))
                {
                    Enter(pair.Item1, pair.Item2);
                    Enter(pair.Item2, pair.Item1);
                }
            }
            // Only enter messages exist here, so a pair that stays in contact or parts raises
            // nothing. Unity also sends the Stay and Exit messages.
            contacts.Clear();
            contacts.UnionWith(now);
            Separate(LiveColliders());
        }

        /// <summary>
        /// Pushes each dynamic body's solid collider out of the solid colliders of static or kinematic bodies, or of no
        /// body, the shortest way, and takes away the part of its velocity that goes into them.
        /// </summary>
        static void Separate(Collider2D[] all)
        {
            foreach (Collider2D a in all)
            {
                Rigidbody2D body = a.attachedRigidbody;
                if (a.isTrigger || body == null || !body.simulated || body.bodyType != RigidbodyType2D.Dynamic)
                {
                    continue;
                }
                foreach (Collider2D b in all)
                {
                    Rigidbody2D other = b.attachedRigidbody;
                    // Two dynamic bodies pass through each other here, since only non-dynamic
                    // solids push. Unity resolves dynamic-against-dynamic contacts too.
                    if (b.isTrigger || other == body || (other != null && (!other.simulated || other.bodyType == RigidbodyType2D.Dynamic)))
                    {
                        continue;
                    }
                    // An edge is met segment by segment; a box, a polygon or a circle as one convex shape.
                    Vector2[] points = b.WorldPoints;
                    IEnumerable<Vector2[]> parts = b.Closed ? new[] { points } : Segments(points, false).Select(s => new[] { s.Item1, s.Item2 });
                    foreach (Vector2[] part in parts)
                    {
                        if (Separation(a.WorldPoints, a.Radius, part, b.Radius, out Vector2 push))
                        {
                            body.transform.position += (Vector3)push;
                            Vector2 normal = push.normalized;
                            float into = Vector2.Dot(body.velocity, normal);
                            if (into < 0)
                            {
                                body.velocity -= normal * into;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The shortest push that takes convex shape a out of convex shape b (each a point, a segment or a polygon,
        /// widened by its radius), by the separating axes; false when they do not overlap.
        /// </summary>
        static bool Separation(Vector2[] a, float ra, Vector2[] b, float rb, out Vector2 push)
        {
            push = Vector2.zero;
            float best = float.MaxValue;
            foreach (Vector2 axis in Axes(a, b).Concat(Axes(b, a)).Where(v => v != Vector2.zero))
            {
                float minA = a.Min(v => Vector2.Dot(v, axis)) - ra, maxA = a.Max(v => Vector2.Dot(v, axis)) + ra;
                float minB = b.Min(v => Vector2.Dot(v, axis)) - rb, maxB = b.Max(v => Vector2.Dot(v, axis)) + rb;
                float back = maxA - minB, forth = maxB - minA;
                if (back <= 0 || forth <= 0)
                {
                    return false;
                }
                if (Math.Min(back, forth) < best)
                {
                    best = Math.Min(back, forth);
                    push = back < forth ? axis * -back : axis * forth;
                }
            }
            return best < float.MaxValue;
        }

        /// <summary>The normals of a shape's sides; for a point (a circle's centre), the way to the other's nearest point.</summary>
        static IEnumerable<Vector2> Axes(Vector2[] shape, Vector2[] other)
        {
            if (shape.Length == 1)
            {
                Vector2 nearest = other.OrderBy(v => Vector2.Distance(v, shape[0])).First();
                return new[] { (nearest - shape[0]).normalized };
            }
            return Segments(shape, true).Select(s => new Vector2(s.Item1.y - s.Item2.y, s.Item2.x - s.Item1.x).normalized);
        }

        static void Enter(Collider2D self, Collider2D other)
        {
            if (self == null || other == null)
            {
                return;
            }
            bool trigger = self.isTrigger || other.isTrigger;
            object arg = trigger ? (object)other : new Collision2D { collider = other };
            var targets = new List<GameObject> { self.gameObject };
            Rigidbody2D body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject)
            {
                targets.Add(body.gameObject);
            }
            foreach (GameObject go in targets)
            {
                foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                {
                    // Disabled scripts get no message here, whereas Unity also sends collision and
                    // trigger messages to disabled MonoBehaviours.
                    if (mb.isActiveAndEnabled)
                    {
                        mb.SendMessage(trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", arg);
                    }
                }
            }
        }

        internal static bool Overlaps(Collider2D a, Vector2[] other, bool otherClosed, float otherRadius)
        {
            Vector2[] mine = a.WorldPoints;
            float r = a.Radius + otherRadius;
            if (mine.Length == 1 || other.Length == 1)
            {
                Vector2[] poly = mine.Length == 1 ? other : mine;
                Vector2 c = mine.Length == 1 ? mine[0] : other[0];
                bool closed = mine.Length == 1 ? otherClosed : a.Closed;
                return (closed && poly.Length > 2 && Inside(poly, c)) || SegmentDistance(poly, closed, c) <= r;
            }
            foreach (var (p1, p2) in Segments(mine, a.Closed))
            {
                foreach (var (q1, q2) in Segments(other, otherClosed))
                {
                    if (Intersect(p1, p2, q1, q2))
                    {
                        return true;
                    }
                }
            }
            return (otherClosed && Inside(other, mine[0])) || (a.Closed && Inside(mine, other[0]));
        }

        static IEnumerable<(Vector2, Vector2)> Segments(Vector2[] p, bool closed)
        {
            for (int i = 0; i + 1 < p.Length; i++)
            {
                yield return (p[i], p[i + 1]);
            }
            if (closed && p.Length > 2)
            {
                yield return (p[p.Length - 1], p[0]);
            }
        }

        static float SegmentDistance(Vector2[] poly, bool closed, Vector2 c)
        {
            if (poly.Length == 1)
            {
                return Vector2.Distance(poly[0], c);
            }
            float best = float.MaxValue;
            foreach (var (p, q) in Segments(poly, closed))
            {
                Vector2 d = q - p;
                float t = d.sqrMagnitude < 1e-12f ? 0 : Mathf.Clamp01(Vector2.Dot(c - p, d) / d.sqrMagnitude);
                best = Math.Min(best, Vector2.Distance(p + d * t, c));
            }
            return best;
        }

        static bool Inside(Vector2[] poly, Vector2 p)
        {
            bool inside = false;
            for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
            {
                if ((poly[i].y > p.y) != (poly[j].y > p.y)
                    && p.x < (poly[j].x - poly[i].x) * (p.y - poly[i].y) / (poly[j].y - poly[i].y) + poly[i].x)
                {
                    inside = !inside;
                }
            }
            return inside;
        }

        static float Cross(Vector2 o, Vector2 a, Vector2 b) => (a.x - o.x) * (b.y - o.y) - (a.y - o.y) * (b.x - o.x);

        static bool Intersect(Vector2 p1, Vector2 p2, Vector2 q1, Vector2 q2)
        {
            float d1 = Cross(q1, q2, p1), d2 = Cross(q1, q2, p2), d3 = Cross(p1, p2, q1), d4 = Cross(p1, p2, q2);
            return ((d1 > 0) != (d2 > 0) || d1 == 0 || d2 == 0) && ((d3 > 0) != (d4 > 0) || d3 == 0 || d4 == 0)
                   && Math.Min(p1.x, p2.x) <= Math.Max(q1.x, q2.x) + 1e-6f && Math.Min(q1.x, q2.x) <= Math.Max(p1.x, p2.x) + 1e-6f
                   && Math.Min(p1.y, p2.y) <= Math.Max(q1.y, q2.y) + 1e-6f && Math.Min(q1.y, q2.y) <= Math.Max(p1.y, p2.y) + 1e-6f;
        }
    }
}
