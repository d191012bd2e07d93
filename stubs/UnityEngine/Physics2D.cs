// Stand-in for the Unity engine: plain 2D physics (bodies, colliders, triggers, overlap queries).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        [SerializeField] RigidbodyType2D m_BodyType = RigidbodyType2D.Dynamic;
        [SerializeField] Vector2 m_Velocity;
        [SerializeField] float m_GravityScale = 1f;

        public RigidbodyType2D bodyType
        {
            get => m_BodyType;
            set { m_BodyType = value; if (value == RigidbodyType2D.Static) m_Velocity = Vector2.zero; }
        }
        public Vector2 velocity
        {
            get => m_Velocity;
            set { if (m_BodyType != RigidbodyType2D.Static) m_Velocity = value; }
        }
        public float gravityScale { get => m_GravityScale; set => m_GravityScale = value; }

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        // A force over one physics step: adds force x fixedDeltaTime / mass (Unity's default, 1) to the velocity.
        public void AddForce(Vector2 force)
        {
            if (m_BodyType == RigidbodyType2D.Dynamic) m_Velocity += force * Time.fixedDeltaTime;
        }
    }

    // Axis-aligned world rectangle.
    internal struct Box2
    {
        public float minX, minY, maxX, maxY;
        public Box2(float minX, float minY, float maxX, float maxY) { this.minX = minX; this.minY = minY; this.maxX = maxX; this.maxY = maxY; }
        public float OverlapX(Box2 o) => Math.Min(maxX, o.maxX) - Math.Max(minX, o.minX);
        public float OverlapY(Box2 o) => Math.Min(maxY, o.maxY) - Math.Max(minY, o.minY);
        public Vector2 center => new Vector2((minX + maxX) / 2, (minY + maxY) / 2);
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;

        // The body the collider belongs to: a Rigidbody2D on its object or the nearest parent.
        internal Rigidbody2D Body()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                Rigidbody2D rb = t.GetComponent<Rigidbody2D>();
                if (rb != null) return rb;
            }
            return null;
        }

        // World = position + rotation(z) * (lossyScale * local).
        internal void Frame(out Vector3 p, out Vector3 s, out float cos, out float sin)
        {
            Transform t = transform;
            p = t.position;
            s = t.lossyScale;
            double a = t.eulerAngles.z * Mathf.Deg2Rad;
            cos = (float)Math.Cos(a);
            sin = (float)Math.Sin(a);
        }

        // The shape in the collider's own space as a rectangle (box size, polygon bounds, circle square).
        internal abstract Box2 LocalBox();

        internal virtual Box2 WorldBox()
        {
            Box2 l = LocalBox();
            Frame(out Vector3 p, out Vector3 s, out float c, out float n);
            Box2 w = new Box2(float.MaxValue, float.MaxValue, float.MinValue, float.MinValue);
            for (int i = 0; i < 4; i++)
            {
                float x = (i % 2 == 0 ? l.minX : l.maxX) * s.x, y = (i < 2 ? l.minY : l.maxY) * s.y;
                float wx = p.x + x * c - y * n, wy = p.y + x * n + y * c;
                w = new Box2(Math.Min(w.minX, wx), Math.Min(w.minY, wy), Math.Max(w.maxX, wx), Math.Max(w.maxY, wy));
            }
            return w;
        }

        internal virtual bool Contains(Vector2 pt)
        {
            Frame(out Vector3 p, out Vector3 s, out float c, out float n);
            if (s.x == 0 || s.y == 0) return false;
            float dx = pt.x - p.x, dy = pt.y - p.y;
            float x = (dx * c + dy * n) / s.x, y = (-dx * n + dy * c) / s.y;
            Box2 b = LocalBox();
            return x >= b.minX && x <= b.maxX && y >= b.minY && y <= b.maxY;
        }

        // The world shape: its bounds, and for a circle its center and radius.
        internal virtual Shape WorldShape() => new Shape { box = WorldBox() };
    }

    // A collider's world shape at one moment; boxes and polygons are their world bounds.
    internal struct Shape
    {
        public Box2 box;
        public bool circle;
        public Vector2 c;
        public float r;

        // A shape of zero width, height or radius meets nothing.
        public bool Empty => circle ? r <= 0 : box.maxX <= box.minX || box.maxY <= box.minY;

        // Does it meet the circle (center, radius)? touching counts when asked.
        public bool MeetsCircle(Vector2 center, float radius, bool touching)
        {
            if (Empty) return false;
            float d2, r2;
            if (circle) { d2 = (center - c).sqrMagnitude; r2 = (r + radius) * (r + radius); }
            else
            {
                float dx = center.x - Mathf.Clamp(center.x, box.minX, box.maxX), dy = center.y - Mathf.Clamp(center.y, box.minY, box.maxY);
                d2 = dx * dx + dy * dy; r2 = radius * radius;
            }
            return touching ? d2 <= r2 : d2 < r2;
        }

        public bool Overlaps(Shape o)
        {
            if (Empty || o.Empty) return false;
            if (o.circle) return MeetsCircle(o.c, o.r, false);
            if (circle) return o.MeetsCircle(c, r, false);
            return box.OverlapX(o.box) > 0 && box.OverlapY(o.box) > 0;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal override Box2 LocalBox() =>
            new Box2(-size.x / 2, -size.y / 2, size.x / 2, size.y / 2);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override Box2 LocalBox() => new Box2(-radius, -radius, radius, radius);

        internal void WorldCircle(out Vector2 center, out float r)
        {
            Vector3 s = transform.lossyScale;
            center = transform.position;
            r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
        }

        internal override Box2 WorldBox() => WorldShape().box;

        internal override bool Contains(Vector2 p)
        {
            WorldCircle(out Vector2 c, out float r);
            return (p - c).sqrMagnitude <= r * r;
        }

        internal override Shape WorldShape()
        {
            WorldCircle(out Vector2 c, out float r);
            return new Shape { box = new Box2(c.x - r, c.y - r, c.x + r, c.y + r), circle = true, c = c, r = r };
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        // Without points the polygon is the unit square around the object.
        public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };

        internal override Box2 LocalBox()
        {
            if (points == null || points.Length == 0) return new Box2(0, 0, 0, 0);
            Box2 b = new Box2(float.MaxValue, float.MaxValue, float.MinValue, float.MinValue);
            foreach (Vector2 p in points)
            {
                b.minX = Math.Min(b.minX, p.x); b.minY = Math.Min(b.minY, p.y);
                b.maxX = Math.Max(b.maxX, p.x); b.maxY = Math.Max(b.maxY, p.y);
            }
            return b;
        }
    }

    public static class Physics2D
    {
        static readonly Vector2 Gravity = new Vector2(0, -9.81f);

        const float Slop = 1e-4f;

        const float Friction = 0.4f;

        sealed class PairComparer : IEqualityComparer<(Collider2D, Collider2D)>
        {
            public bool Equals((Collider2D, Collider2D) a, (Collider2D, Collider2D) b) =>
                ReferenceEquals(a.Item1, b.Item1) && ReferenceEquals(a.Item2, b.Item2);
            public int GetHashCode((Collider2D, Collider2D) p) =>
                RuntimeHelpers.GetHashCode(p.Item1) * 31 + RuntimeHelpers.GetHashCode(p.Item2);
        }

        // Trigger pairs overlapping at the last step.
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>(new PairComparer());

        static bool Live(Collider2D c) => c != null && c.enabled && c.gameObject.activeInHierarchy;

        // Enabled colliders on objects active in the hierarchy, in creation order.
        static List<Collider2D> Colliders()
        {
            var list = new List<Collider2D>();
            foreach (GameObject go in Engine.Objects)
                if (go != null && go.activeInHierarchy)
                    foreach (Collider2D c in go.GetComponents<Collider2D>())
                        if (c != null && c.enabled) list.Add(c);
            return list;
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = -1)
        {
            var hits = new List<Collider2D>();
            foreach (Collider2D c in Colliders())
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.WorldShape().MeetsCircle(point, radius, true))
                    hits.Add(c);
            return hits.ToArray();
        }

        // Engine hook: the topmost enabled collider containing p (highest sortingOrder, then smallest z, then last created).
        internal static Collider2D TopmostAt(Vector2 p)
        {
            Collider2D best = null;
            int bestOrder = 0;
            float bestZ = 0;
            foreach (Collider2D c in Colliders())
            {
                if (!c.Contains(p)) continue;
                SpriteRenderer sr = c.GetComponent<SpriteRenderer>();
                int order = sr != null ? sr.sortingOrder : 0;
                float z = c.transform.position.z;
                if (best == null || order > bestOrder || (order == bestOrder && z <= bestZ))
                {
                    best = c; bestOrder = order; bestZ = z;
                }
            }
            return best;
        }

        // Engine hook: forget the trigger pairs of the cleared scene.
        internal static void Clear() { touching.Clear(); }

        // Engine hook: one physics step of dt seconds.
        internal static void Step(float dt)
        {
            List<Collider2D> all = Colliders();
            var bodies = new List<Rigidbody2D>();
            foreach (GameObject go in Engine.Objects)
                if (go != null && go.activeInHierarchy)
                {
                    Rigidbody2D rb = go.GetComponent<Rigidbody2D>();
                    if (rb != null) bodies.Add(rb);
                }

            foreach (Rigidbody2D rb in bodies)
            {
                if (rb == null || !rb.gameObject.activeInHierarchy || rb.bodyType == RigidbodyType2D.Static) continue;
                if (rb.bodyType == RigidbodyType2D.Kinematic) { rb.position += rb.velocity * dt; continue; }
                rb.velocity += Gravity * (rb.gravityScale * dt);
                MoveDynamic(rb, all, dt);
            }

            Triggers(all);
        }

        static void MoveDynamic(Rigidbody2D rb, List<Collider2D> all, float dt)
        {
            var own = new List<Collider2D>();
            var obstacles = new List<Collider2D>();
            foreach (Collider2D c in all)
            {
                if (c.isTrigger || !Live(c)) continue;
                Rigidbody2D a = c.Body();
                if (ReferenceEquals(a, rb)) own.Add(c);
                else if (a == null || a.bodyType != RigidbodyType2D.Dynamic) obstacles.Add(c);
            }
            Vector2 move = rb.velocity * dt;
            if (own.Count == 0 || obstacles.Count == 0) { rb.position += move; return; }

            // Each axis moves on its own and stops against what that move ran into (so a body
            // sliding over adjacent boxes does not catch on their seams); overlaps the body
            // already had are pushed out along the axis of least overlap.
            var before = new HashSet<Collider2D>();
            foreach (Collider2D o in obstacles)
                if (Penetration(own, o, out _, out _)) before.Add(o);

            rb.position += new Vector2(move.x, 0);
            foreach (Collider2D o in obstacles)
                if (!before.Contains(o)) Resolve(rb, own, o, 0);
            rb.position += new Vector2(0, move.y);
            foreach (Collider2D o in obstacles)
                if (!before.Contains(o)) Resolve(rb, own, o, 1);
            foreach (Collider2D o in obstacles)
                Resolve(rb, own, o, -1);
        }

        // The deepest overlap of the body's colliders with o, per axis.
        static bool Penetration(List<Collider2D> own, Collider2D o, out Collider2D which, out Box2 ob)
        {
            which = null;
            ob = o.WorldBox();
            float best = 0;
            foreach (Collider2D c in own)
            {
                Box2 b = c.WorldBox();
                float ox = b.OverlapX(ob), oy = b.OverlapY(ob);
                if (ox > Slop && oy > Slop && Math.Min(ox, oy) > best) { best = Math.Min(ox, oy); which = c; }
            }
            return which != null;
        }

        // Pushes the body out of o along axis (0 = x, 1 = y, -1 = the axis of least overlap),
        // zeroes the velocity into the surface and, below or above, applies friction.
        static void Resolve(Rigidbody2D rb, List<Collider2D> own, Collider2D o, int axis)
        {
            if (!Penetration(own, o, out Collider2D c, out Box2 ob)) return;
            Box2 b = c.WorldBox();
            float ox = b.OverlapX(ob), oy = b.OverlapY(ob);
            if (axis < 0) axis = ox < oy ? 0 : 1;
            Vector2 v = rb.velocity;
            if (axis == 0)
            {
                float dir = b.center.x >= ob.center.x ? 1 : -1;
                rb.position += new Vector2(dir * ox, 0);
                if (v.x * dir < 0) v.x = 0;
            }
            else
            {
                float dir = b.center.y >= ob.center.y ? 1 : -1;
                rb.position += new Vector2(0, dir * oy);
                if (v.y * dir < 0)
                {
                    // Coulomb friction at Unity's default 0.4: the sideways speed drops toward zero
                    // by 0.4 x the speed cancelled into the surface.
                    float drop = Friction * Math.Abs(v.y);
                    v.x = Math.Abs(v.x) <= drop ? 0 : v.x - Math.Sign(v.x) * drop;
                    v.y = 0;
                }
            }
            rb.velocity = v;
        }

        // OnTriggerEnter2D to both objects when two live colliders, one a trigger, start to overlap.
        static void Triggers(List<Collider2D> all)
        {
            var live = new List<Collider2D>();
            var shapes = new List<Shape>();
            var bodies = new List<Rigidbody2D>();
            foreach (Collider2D c in all)
                if (Live(c)) { live.Add(c); shapes.Add(c.WorldShape()); bodies.Add(c.Body()); }
            var now = new HashSet<(Collider2D, Collider2D)>(new PairComparer());
            var entered = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider2D a = live[i], b = live[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (ReferenceEquals(a.gameObject, b.gameObject)) continue;
                    if (bodies[i] != null && ReferenceEquals(bodies[i], bodies[j])) continue;
                    if (!shapes[i].Overlaps(shapes[j])) continue;
                    now.Add((a, b));
                    if (!touching.Contains((a, b)) && !touching.Contains((b, a))) entered.Add((a, b));
                }
            touching = now;
            foreach (var (a, b) in entered)
            {
                if (Receives(a)) a.gameObject.SendMessage("OnTriggerEnter2D", b);
                if (Receives(b)) b.gameObject.SendMessage("OnTriggerEnter2D", a);
            }
        }

        static bool Receives(Collider2D c) => c != null && c.gameObject.activeInHierarchy;
    }
}
