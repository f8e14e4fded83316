// Stand-in for the engine's 2D physics: bodies fall under gravity, land on the colliders that have no body and raise OnCollisionEnter2D; a point query finds the colliders there.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset;

        internal Vector2 Center
        {
            get { return (Vector2)transform.position + offset; }
        }

        internal virtual Vector2 HalfExtents { get { return Vector2.zero; } }

        internal virtual bool Contains(Vector2 point)
        {
            Vector2 d = point - Center, h = HalfExtents;
            return Mathf.Abs(d.x) <= h.x && Mathf.Abs(d.y) <= h.y;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        float Radius { get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); } }

        internal override Vector2 HalfExtents { get { return new Vector2(Radius, Radius); } }

        internal override bool Contains(Vector2 point) { return (point - Center).magnitude <= Radius; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Vector2 HalfExtents
        {
            get { Vector3 s = transform.lossyScale; return new Vector2(size.x * Mathf.Abs(s.x), size.y * Mathf.Abs(s.y)) / 2f; }
        }
    }

    /// <summary>
    /// Only the other GameObject is set; Unity's Collision2D also carries the contact points,
    /// relative velocity, collider and rigidbody.
    /// </summary>
    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
    }

    public class Rigidbody2D : Component
    {
        public float mass = 1f;
        public float angularDrag = 0.05f;
        public float gravityScale = 1f;
        public Vector2 velocity;

        /// <summary>A force over one physics step, as ForceMode2D.Force.</summary>
        public void AddForce(Vector2 force) { velocity += force / mass * Physics2D.Step; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        internal const float Step = 0.02f;
        public static Vector2 gravity = new Vector2(0f, -9.81f);
        static readonly HashSet<KeyValuePair<Collider2D, Collider2D>> contacts = new HashSet<KeyValuePair<Collider2D, Collider2D>>();

        /// <summary>The colliders at origin (src casts with a zero direction: what lies under a touch).</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction)
        {
            // The direction is ignored and hits come in collider order, unlike Unity, which casts
            // along the direction and sorts hits by distance.
            return Colliders().Where(c => c.Contains(origin)).Select(c => new RaycastHit2D { collider = c }).ToArray();
        }

        /// <summary>Bodies collide only with colliders that have no body, so no layer pair needs to be kept.</summary>
        public static void IgnoreLayerCollision(int layer1, int layer2) { }

        static IEnumerable<Collider2D> Colliders()
        {
            Engine.Colliders.RemoveAll(c => !c);
            return Engine.Colliders.Where(c => c.enabled && c.gameObject.activeInHierarchy).ToList();
        }

        /// <summary>One physics step of the frame: gravity, motion, landing.</summary>
        internal static void Simulate(float dt)
        {
            Engine.Bodies.RemoveAll(b => !b);
            if (Engine.Bodies.Count == 0) return;
            List<Collider2D> ground = Colliders().Where(c => c.GetComponent<Rigidbody2D>() == null).ToList();
            foreach (Rigidbody2D body in Engine.Bodies.Where(b => b.gameObject.activeInHierarchy).ToList())
            {
                body.velocity += gravity * body.gravityScale * dt;
                body.transform.position += (Vector3)(body.velocity * dt);
                foreach (Collider2D mine in body.GetComponents<Collider2D>().Where(c => c.enabled))
                {
                    foreach (Collider2D other in ground)
                    {
                        var pair = new KeyValuePair<Collider2D, Collider2D>(mine, other);
                        if (!Overlap(mine, other))
                        {
                            // A contact that ends sends no message, unlike Unity, which raises
                            // OnCollisionExit2D.
                            contacts.Remove(pair);
                            continue;
                        }
                        // Only a falling body above the other is lifted onto its top and stopped;
                        // other overlaps stay in place and still raise the message, unlike Unity,
                        // which separates overlaps in any direction.
                        if (body.velocity.y < 0 && mine.Center.y > other.Center.y)
                        {
                            float top = other.Center.y + other.HalfExtents.y + mine.HalfExtents.y - mine.offset.y;
                            Vector3 p = body.transform.position;
                            body.transform.position = new Vector3(p.x, top, p.z);
                            body.velocity = Vector2.zero;
                        }
                        if (contacts.Add(pair))
                        {
                            body.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = other.gameObject });
                            other.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = body.gameObject });
                        }
                    }
                }
            }
            // A contact ends with its colliders: destroyed, disabled or made inactive (a pooled coin lands anew).
            contacts.RemoveWhere(p => !p.Key || !p.Value || !p.Key.isActiveAndEnabled || !p.Value.isActiveAndEnabled);
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            Vector2 d = a.Center - b.Center, ha = a.HalfExtents, hb = b.HalfExtents;
            return Mathf.Abs(d.x) <= ha.x + hb.x && Mathf.Abs(d.y) <= ha.y + hb.y;
        }
    }
}
