// Stand-in for Unity's 2D physics as far as the game uses it: box and circle colliders, rigidbodies
// that move nothing by themselves, trigger and collision messages for overlapping colliders each
// fixed step (one of the two needs a Rigidbody2D, as in Unity), and ray casts against the same
// shapes. Also the 3D Collider, whose only use is switching tk2d buttons on and off.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Each fixed step, Step pairs every two overlapping colliders and compares the new pairs with
    /// the stored ones to send enter and exit messages. Ray casts test the same axis-aligned box
    /// and circle shapes. Forget removes a collider's pairs when the collider is turned off.
    /// </summary>
    public class Collider : Component, IStandInState { public bool enabled = true; public bool isTrigger; }
    public class BoxCollider : Collider { public Vector3 size = Vector3.one; public Vector3 center; }

    public class Rigidbody2D : Component, IStandInState
    {
        public bool isKinematic;
        public Vector2 velocity;
        public float gravityScale = 1f;
        /// <summary>
        /// Adds the force straight to velocity, unlike Unity, which scales it by mass and by the
        /// step time.
        /// </summary>
        public void AddForce(Vector2 force) { velocity += force; }
    }

    public abstract class Collider2D : Behaviour, IStandInState, IActivation
    {
        /// <summary>A collider turned off or deactivated leaves its pairs at once and without exit messages.</summary>
        void IActivation.OnActivation(bool active) { if (!active) Physics2D.Forget(this); }
        public bool isTrigger;
        public Vector2 offset;
        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
        internal Vector2 Center { get { return transform.TransformPoint(offset); } }
        public Bounds bounds { get { var e = Extents; return new Bounds(Center, new Vector3(e.x * 2, e.y * 2, 0)); } }
        internal abstract Vector2 Extents { get; }
        internal abstract bool Contains(Vector2 p);
        public bool OverlapPoint(Vector2 point) { return enabled && gameObject.activeInHierarchy && Contains(point); }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        /// <summary>
        /// Box extents take scale but not rotation, so a rotated box is tested as axis-aligned
        /// here, unlike Unity.
        /// </summary>
        internal override Vector2 Extents { get { var s = transform.lossyScale; return new Vector2(Mathf.Abs(size.x * s.x) / 2, Mathf.Abs(size.y * s.y) / 2); } }
        internal override bool Contains(Vector2 p) { var c = Center; var e = Extents; return Mathf.Abs(p.x - c.x) <= e.x && Mathf.Abs(p.y - c.y) <= e.y; }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal float WorldRadius { get { var s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); } }
        internal override Vector2 Extents { get { return new Vector2(WorldRadius, WorldRadius); } }
        internal override bool Contains(Vector2 p) { return (p - Center).sqrMagnitude <= WorldRadius * WorldRadius; }
    }

    public struct ContactPoint2D { public Vector2 point; public Vector2 normal; public Collider2D collider; public Collider2D otherCollider; }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
        public Rigidbody2D rigidbody { get { return collider.attachedRigidbody; } }
        public ContactPoint2D[] contacts { get; internal set; }
        /// <summary>
        /// Never set in this stub, so it stays zero, unlike Unity, which gives the relative
        /// velocity of the two bodies.
        /// </summary>
        public Vector2 relativeVelocity { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        /// <summary>
        /// Cast fills in no normal, so it stays zero here, unlike Unity, which gives the surface
        /// normal at the hit.
        /// </summary>
        public Vector2 normal;
        public float distance;
        public float fraction;
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public static implicit operator bool(RaycastHit2D h) { return h.collider != null; }
    }

    public static class Physics2D
    {
        private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        private static List<Collider2D> Active()
        {
            return Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled).ToList();
        }

        private static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
            {
                float r = ca.WorldRadius + cb.WorldRadius;
                return (ca.Center - cb.Center).sqrMagnitude <= r * r;
            }
            if (a is CircleCollider2D) { var t = a; a = b; b = t; }
            if (b is CircleCollider2D circle)
            {
                var c = a.Center; var e = a.Extents; var p = circle.Center;
                var nearest = new Vector2(Mathf.Clamp(p.x, c.x - e.x, c.x + e.x), Mathf.Clamp(p.y, c.y - e.y, c.y + e.y));
                return (nearest - p).sqrMagnitude <= circle.WorldRadius * circle.WorldRadius;
            }
            var ac = a.Center; var ae = a.Extents; var bc = b.Center; var be = b.Extents;
            return Mathf.Abs(ac.x - bc.x) <= ae.x + be.x && Mathf.Abs(ac.y - bc.y) <= ae.y + be.y;
        }

        /// <summary>One fixed step: enter and exit messages for pairs that begin or end overlapping.</summary>
        internal static void Step()
        {
            var all = Active();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    var a = all[i]; var b = all[j];
                    if (a.gameObject == b.gameObject) continue;
                    if (a.attachedRigidbody == null && b.attachedRigidbody == null) continue;
                    if (!Overlap(a, b)) continue;
                    now.Add(touching.Contains((b, a)) ? (b, a) : (a, b));
                }
            var entered = now.Where(k => !touching.Contains(k)).ToArray();
            var exited = touching.Where(k => !now.Contains(k)).ToArray();
            touching = now;
            foreach (var (a, b) in entered) Enter(a, b);
            foreach (var (a, b) in exited) Exit(a, b);
        }

        private static void Enter(Collider2D a, Collider2D b)
        {
            if (a.isTrigger || b.isTrigger)
            {
                Send(a, "OnTriggerEnter2D", b);
                Send(b, "OnTriggerEnter2D", a);
            }
            else
            {
                Send(a, "OnCollisionEnter2D", MakeCollision(b, a));
                Send(b, "OnCollisionEnter2D", MakeCollision(a, b));
            }
        }

        /// <summary>
        /// Drops a collider's pairs when it is turned off or deactivated, so it gets no exit messages
        /// (the game's code relies on it: a dying enemy turns its collider off and then plays its
        /// death), and a new enter when it comes back while still overlapping.
        /// </summary>
        internal static void Forget(Collider2D c) { touching.RemoveWhere(k => ReferenceEquals(k.Item1, c) || ReferenceEquals(k.Item2, c)); }

        private static void Exit(Collider2D a, Collider2D b)
        {
            bool trigger = a.isTrigger || b.isTrigger;
            Send(a, trigger ? "OnTriggerExit2D" : "OnCollisionExit2D", trigger ? (object)b : MakeCollision(b, a));
            Send(b, trigger ? "OnTriggerExit2D" : "OnCollisionExit2D", trigger ? (object)a : MakeCollision(a, b));
        }

        private static Collision2D MakeCollision(Collider2D other, Collider2D self)
        {
            var normal = ((Vector2)(self.Center - other.Center)).normalized;
            var point = (other.Center + self.Center) / 2f;
            return new Collision2D
            {
                collider = other, otherCollider = self,
                contacts = new[] { new ContactPoint2D { point = point, normal = normal, collider = other, otherCollider = self } },
            };
        }

        private static void Send(Collider2D target, string message, object arg)
        {
            if (target.destroyed || !target.gameObject.activeInHierarchy) return;
            foreach (var mb in target.gameObject.GetComponents<MonoBehaviour>())
                if (mb.enabled && !mb.destroyed) Messages.Invoke(mb, message, arg);
        }

        public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results, float distance = float.PositiveInfinity, int layerMask = -5)
        {
            var hits = new List<RaycastHit2D>();
            var dir = direction.normalized;
            foreach (var c in Active())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float? d = Cast(c, origin, dir, distance);
                if (d.HasValue) hits.Add(new RaycastHit2D { collider = c, distance = d.Value, point = origin + dir * d.Value, fraction = d.Value / distance });
            }
            int n = 0;
            foreach (var h in hits.OrderBy(h => h.distance))
            {
                if (n >= results.Length) break;
                results[n++] = h;
            }
            return n;
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -5)
        {
            var r = new RaycastHit2D[1];
            return RaycastNonAlloc(origin, direction, r, distance, layerMask) > 0 ? r[0] : default(RaycastHit2D);
        }

        /// <summary>Distance along the ray to the shape: slabs for a box, the quadratic for a circle.</summary>
        private static float? Cast(Collider2D c, Vector2 origin, Vector2 dir, float distance)
        {
            if (c.Contains(origin)) return 0f;
            var ctr = c.Center;
            float t;
            if (c is CircleCollider2D circle)
            {
                var m = origin - ctr;
                float b = Vector2.Dot(m, dir), q = m.sqrMagnitude - circle.WorldRadius * circle.WorldRadius;
                float disc = b * b - q;
                if (disc < 0) return null;
                t = -b - Mathf.Sqrt(disc);
            }
            else
            {
                var e = c.Extents;
                float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
                for (int i = 0; i < 2; i++)
                {
                    float o = i == 0 ? origin.x : origin.y, d = i == 0 ? dir.x : dir.y;
                    float lo = (i == 0 ? ctr.x - e.x : ctr.y - e.y), hi = (i == 0 ? ctr.x + e.x : ctr.y + e.y);
                    if (Mathf.Abs(d) < 1e-8f) { if (o < lo || o > hi) return null; continue; }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    tmin = Mathf.Max(tmin, Mathf.Min(t1, t2)); tmax = Mathf.Min(tmax, Mathf.Max(t1, t2));
                }
                if (tmin > tmax) return null;
                t = tmin;
            }
            return t >= 0 && t <= distance ? t : (float?)null;
        }
    }
}
