// Stands in for the Unity engine: 2D physics, the least the races need (velocity from forces, overlap events).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        [NonSerialized] internal Vector2 force;
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public float mass { get; set; } = 1;
        public float gravityScale { get; set; } = 1;
        public bool isKinematic { get; set; }
        /// <summary>
        /// Nothing reads gravityScale or angularVelocity during a step. So, unlike Unity, no
        /// gravity pulls a body here and angular velocity never turns its transform.
        /// </summary>
        public bool simulated { get; set; } = true;

        public void AddForce(Vector2 f) { AddForce(f, ForceMode2D.Force); }
        public void AddForce(Vector2 f, ForceMode2D mode)
        {
            if (mode == ForceMode2D.Force) force += f;
            else velocity += f / mass;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
        internal Vector2 Center { get { return transform.TransformPoint(offset); } }
        internal Vector2 Scale { get { Vector3 s = transform.lossyScale; return new Vector2(Math.Abs(s.x), Math.Abs(s.y)); } }
        internal virtual float Reach { get { return 0; } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal Vector2 Half { get { Vector2 s = Scale; return new Vector2(size.x * s.x / 2, size.y * s.y / 2); } }
        internal override float Reach { get { return Half.magnitude; } }
        internal Vector2 AxisX { get { return (Vector2)(transform.rotation * Vector3.right); } }
        internal Vector2 AxisY { get { return (Vector2)(transform.rotation * Vector3.up); } }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal float WorldRadius { get { Vector2 s = Scale; return radius * Math.Max(s.x, s.y); } }
        internal override float Reach { get { return WorldRadius; } }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Rigidbody2D rigidbody { get { return collider.attachedRigidbody; } }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
        public Vector2 relativeVelocity { get; internal set; }
    }

    public static class Physics2D
    {
        static HashSet<long> touching = new HashSet<long>();
        static readonly Dictionary<Collider2D, long> ids = new Dictionary<Collider2D, long>();
        static long nextId;

        internal static void Reset() { touching.Clear(); ids.Clear(); }

        internal static void Step(float dt)
        {
            foreach (Object o in Engine.FindObjects(typeof(Rigidbody2D)))
            {
                Rigidbody2D rb = (Rigidbody2D)o;
                if (rb.isKinematic || !rb.simulated) { rb.force = Vector2.zero; continue; }
                rb.velocity = (rb.velocity + rb.force / rb.mass * dt) * (1f / (1f + dt * rb.drag));
                rb.force = Vector2.zero;
                // Bodies only move by their velocity. Overlaps raise messages but are never pushed
                // apart, whereas Unity's solver separates non-trigger colliders and changes their
                // velocities.
                rb.transform.position += (Vector3)(rb.velocity * dt);
            }
            List<Collider2D> colliders = new List<Collider2D>();
            foreach (Object o in Engine.FindObjects(typeof(Collider2D))) if (((Collider2D)o).enabled) colliders.Add((Collider2D)o);
            HashSet<long> now = new HashSet<long>();
            List<Collider2D[]> pairs = new List<Collider2D[]>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D ra = a.attachedRigidbody;
                    // Any two overlapping colliders are checked, even when neither has a
                    // Rigidbody2D. Unity raises no contact or trigger messages for a pair without
                    // a body.
                    if (ra != null && ra == b.attachedRigidbody) continue;
                    if (!Overlap(a, b)) continue;
                    long key = Key(a, b);
                    now.Add(key);
                    // The third slot is a marker, not a collider. It is null when the pair did not
                    // touch on the previous step, so the loop below can tell a new contact from a
                    // lasting one.
                    pairs.Add(new[] { a, b, touching.Contains(key) ? a : null });
                }
            touching = now;
            foreach (Collider2D[] p in pairs)
            {
                bool entered = p[2] == null;
                if (p[0].isTrigger || p[1].isTrigger)
                {
                    if (entered) { Notify(p[0], "OnTriggerEnter2D", p[1]); Notify(p[1], "OnTriggerEnter2D", p[0]); }
                    Notify(p[0], "OnTriggerStay2D", p[1]);
                    Notify(p[1], "OnTriggerStay2D", p[0]);
                }
                else if (entered)
                {
                    Vector2 va = Velocity(p[0]), vb = Velocity(p[1]);
                    Notify(p[0], "OnCollisionEnter2D", new Collision2D { collider = p[1], otherCollider = p[0], relativeVelocity = vb - va });
                    Notify(p[1], "OnCollisionEnter2D", new Collision2D { collider = p[0], otherCollider = p[1], relativeVelocity = va - vb });
                }
            }
        }

        static Vector2 Velocity(Collider2D c) { Rigidbody2D rb = c.attachedRigidbody; return rb != null ? rb.velocity : Vector2.zero; }

        static long Key(Collider2D a, Collider2D b)
        {
            long x = Id(a), y = Id(b);
            return x < y ? (x << 32) | y : (y << 32) | x;
        }

        static long Id(Collider2D c)
        {
            long id;
            if (!ids.TryGetValue(c, out id)) ids[c] = id = ++nextId;
            return id;
        }

        // The message goes to the collider's object and, when it differs, to its rigidbody's object (even to disabled scripts).
        static void Notify(Collider2D self, string message, object arg)
        {
            if (self == null) return;
            Rigidbody2D rb = self.attachedRigidbody;
            NotifyObject(self.gameObject, message, arg);
            if (rb != null && rb.gameObject != self.gameObject) NotifyObject(rb.gameObject, message, arg);
        }

        static void NotifyObject(GameObject go, string message, object arg)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour && ((MonoBehaviour)c).awoken && !c.destroyed && Engine.Has(c, message, 1)) Engine.Send(c, message, arg);
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            Vector2 d = b.Center - a.Center;
            float reach = a.Reach + b.Reach;
            if (d.sqrMagnitude > reach * reach) return false;
            CircleCollider2D ca = a as CircleCollider2D, cb = b as CircleCollider2D;
            if (ca != null && cb != null) return true;
            if (ca != null) return CircleBox(ca, (BoxCollider2D)b);
            if (cb != null) return CircleBox(cb, (BoxCollider2D)a);
            BoxCollider2D ba = (BoxCollider2D)a, bb = (BoxCollider2D)b;
            foreach (Vector2 axis in new[] { ba.AxisX, ba.AxisY, bb.AxisX, bb.AxisY })
                if (Math.Abs(Vector2.Dot(d, axis)) > Project(ba, axis) + Project(bb, axis)) return false;
            return true;
        }

        static float Project(BoxCollider2D box, Vector2 axis)
        {
            Vector2 h = box.Half;
            return h.x * Math.Abs(Vector2.Dot(box.AxisX, axis)) + h.y * Math.Abs(Vector2.Dot(box.AxisY, axis));
        }

        static bool CircleBox(CircleCollider2D c, BoxCollider2D box)
        {
            Vector2 d = c.Center - box.Center, h = box.Half;
            float x = Mathf.Clamp(Vector2.Dot(d, box.AxisX), -h.x, h.x), y = Mathf.Clamp(Vector2.Dot(d, box.AxisY), -h.y, h.y);
            Vector2 closest = box.AxisX * x + box.AxisY * y;
            float r = c.WorldRadius;
            return (d - closest).sqrMagnitude <= r * r;
        }
    }
}
