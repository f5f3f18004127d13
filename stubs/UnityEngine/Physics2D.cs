// Stand-in for the game engine's 2D physics: a plain replacement written for these scripts, not the engine.
// Colliders are axis-aligned boxes; after each step, overlapping or touching pairs send their messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Each Simulate call first steps every rigidbody on the active objects, then tests each pair
    /// of enabled colliders once, skipping pairs with no body, pairs that share one body and pairs
    /// on ignored layers. Solid pairs are pushed apart as they are found. The pairs found are then
    /// compared with those of the previous step to send the exit, enter and stay messages to both
    /// sides.
    /// </summary>
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        Vector2 v;
        RigidbodyType2D type = RigidbodyType2D.Dynamic;
        internal Vector2 force;

        // A static body does not move: it keeps no velocity.
        public Vector2 velocity { get => v; set { if (type != RigidbodyType2D.Static) v = value; } }
        public float angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float gravityScale { get; set; } = 1f;
        public float inertia { get; set; }

        public RigidbodyType2D bodyType
        {
            get => type;
            set
            {
                type = value;
                if (value == RigidbodyType2D.Static) { v = Vector2.zero; angularVelocity = 0f; }
            }
        }

        /// <summary>
        /// Setter only in this stub, while Unity's isKinematic can also be read; setting it to
        /// false makes the body Dynamic.
        /// </summary>
        public bool isKinematic { set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }

        public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }

        public float rotation
        {
            get => transform.eulerAngles.z;
            set => transform.rotation = Quaternion.Euler(0f, 0f, value);
        }

        // Force: a = force / mass over the next step. Impulse: the velocity changes by force / mass at once.
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (type != RigidbodyType2D.Dynamic) return;
            if (mode == ForceMode2D.Impulse) v += force / mass;
            else this.force += force;
        }

        internal void Step(float dt)
        {
            if (type == RigidbodyType2D.Dynamic)
            {
                v += (new Vector2(0f, -9.81f) * gravityScale + force / mass) * dt;
                v *= 1f / (1f + drag * dt);
            }
            force = Vector2.zero;
            if (type == RigidbodyType2D.Static) return;
            position += v * dt;
            if (angularVelocity != 0f) rotation += angularVelocity * dt;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        internal virtual Vector2 Size => Vector2.zero;

        // Axis-aligned, scaled by the transform (its rotation is left out).
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                s = new Vector3(Math.Abs(s.x), Math.Abs(s.y), 0f);
                Vector2 size = this is CircleCollider2D ? Size * Math.Max(s.x, s.y) : new Vector2(Size.x * s.x, Size.y * s.y);
                return new Bounds(transform.position + new Vector3(offset.x * s.x, offset.y * s.y), size);
            }
        }

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t is not null; t = t.parentT)
                    if (t.gameObject.GetComponent<Rigidbody2D>() is Rigidbody2D rb) return rb;
                return null;
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1f, 1f);
        internal override Vector2 Size => size;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal override Vector2 Size => new Vector2(radius * 2f, radius * 2f);
    }

    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(0.5f, 1f);
        internal override Vector2 Size => size;
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject => collider.attachedRigidbody?.gameObject ?? collider.gameObject;
    }

    public static class Physics2D
    {
        const float Touch = 1e-3f;
        static readonly bool[,] ignored = new bool[32, 32];
        static List<(Collider2D a, Collider2D b, bool trigger)> contacts = new List<(Collider2D, Collider2D, bool)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            ignored[layer1, layer2] = ignored[layer2, layer1] = ignore;
        }

        // Called by the player loop after each FixedUpdate step: moves the bodies, pushes dynamic bodies out of
        // solid colliders, then sends the exit, enter and stay messages.
        public static void Simulate(float step)
        {
            var colliders = new List<Collider2D>();
            foreach (GameObject go in Runtime.AllObjects(true))
            {
                foreach (Rigidbody2D rb in go.GetComponents<Rigidbody2D>()) rb.Step(step);
                foreach (Collider2D c in go.GetComponents<Collider2D>())
                    if (c.enabled) colliders.Add(c);
            }
            int n = colliders.Count;
            var bodies = new Rigidbody2D[n];
            var boxes = new Bounds[n];
            for (int i = 0; i < n; i++)
            {
                bodies[i] = colliders[i].attachedRigidbody;
                boxes[i] = colliders[i].bounds;
            }
            var now = new List<(Collider2D a, Collider2D b, bool trigger)>();
            for (int i = 0; i < n; i++)
                for (int j = i + 1; j < n; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (bodies[i] is null && bodies[j] is null || ReferenceEquals(bodies[i], bodies[j]) || ignored[a.gameObject.layer, b.gameObject.layer]) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!Meet(boxes[i], boxes[j], trigger ? null : bodies[i], trigger ? null : bodies[j])) continue;
                    boxes[i] = a.bounds;
                    boxes[j] = b.bounds;
                    int k = contacts.FindIndex(p => ReferenceEquals(p.a, b) && ReferenceEquals(p.b, a));
                    now.Add(k >= 0 ? contacts[k] : (a, b, trigger));
                }
            List<(Collider2D a, Collider2D b, bool trigger)> before = contacts;
            contacts = now;
            foreach (var p in before)
                if (!now.Exists(q => ReferenceEquals(q.a, p.a) && ReferenceEquals(q.b, p.b)))
                    Send(p, p.trigger ? "OnTriggerExit2D" : "OnCollisionExit2D");
            foreach (var p in now)
            {
                if (!before.Exists(q => ReferenceEquals(q.a, p.a) && ReferenceEquals(q.b, p.b)))
                    Send(p, p.trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D");
                else if (p.trigger) Send(p, "OnTriggerStay2D");
            }
        }

        // Whether the two boxes overlap or touch; for a solid pair (bodies given) a dynamic body is pushed out
        // along the axis of least overlap, and its velocity into the other is zeroed.
        static bool Meet(Bounds x, Bounds y, Rigidbody2D ra, Rigidbody2D rb)
        {
            float dx = Math.Min(x.max.x, y.max.x) - Math.Max(x.min.x, y.min.x);
            float dy = Math.Min(x.max.y, y.max.y) - Math.Max(x.min.y, y.min.y);
            if (dx < -Touch || dy < -Touch) return false;
            if (dx <= 0f || dy <= 0f) return true;
            bool pa = ra is not null && ra.bodyType == RigidbodyType2D.Dynamic;
            bool pb = rb is not null && rb.bodyType == RigidbodyType2D.Dynamic;
            float share = pa && pb ? 0.5f : 1f;
            Vector2 n = dx < dy ? new Vector2(x.center.x < y.center.x ? -dx : dx, 0f) : new Vector2(0f, x.center.y < y.center.y ? -dy : dy);
            if (pa) PushOut(ra, n * share);
            if (pb) PushOut(rb, n * -share);
            return true;
        }

        static void PushOut(Rigidbody2D body, Vector2 move)
        {
            body.position += move;
            Vector2 v = body.velocity;
            if (move.x * v.x < 0f) v.x = 0f;
            if (move.y * v.y < 0f) v.y = 0f;
            body.velocity = v;
        }

        static void Send((Collider2D a, Collider2D b, bool trigger) p, string message)
        {
            Send(p.a, p.b, p.trigger, message);
            Send(p.b, p.a, p.trigger, message);
        }

        // To the behaviours of the collider's object and of its body's object, about the other collider.
        static void Send(Collider2D self, Collider2D other, bool trigger, string message)
        {
            object arg = trigger ? other : new Collision2D { collider = other };
            self.gameObject.Message(message, arg);
            Rigidbody2D body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) body.gameObject.Message(message, arg);
        }
    }
}
