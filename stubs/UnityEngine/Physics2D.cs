// Stands in for Unity's 2D physics: Rigidbody2D, BoxCollider2D, Collision2D and a plain contact
// step (gravity and velocity, axis-aligned boxes, trigger and collision messages, push-out).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public bool isKinematic { get; set; }
        public float mass { get; set; } = 1;
        public float gravityScale { get; set; } = 1;
        public void AddForce(Vector2 force) { if (!isKinematic) velocity += force / mass * EngineLoop.Step; }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        internal virtual Vector2 Extent => default;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);
        internal override Vector2 Extent => size;
    }

    public class Collision2D
    {
        internal Collision2D(Collider2D other) { collider = other; }
        public Collider2D collider { get; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    static class Physics2D
    {
        static List<Collider2D> colliders = new List<Collider2D>();
        static List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        static Dictionary<(int, int), (Collider2D a, Collider2D b, bool trigger)> contacts = new Dictionary<(int, int), (Collider2D, Collider2D, bool)>();
        const float Touch = 0.01f; // a resting contact lasts while the boxes are this close

        internal static void Register(Component c)
        {
            if (c is Collider2D col) colliders.Add(col);
            if (c is Rigidbody2D rb) bodies.Add(rb);
        }

        internal static void Reset() { colliders.Clear(); bodies.Clear(); contacts.Clear(); }

        static Rigidbody2D BodyOf(Collider2D c)
        {
            for (var t = c.transform; t != null; t = t.parentT) { var rb = t.go.GetComponent<Rigidbody2D>(); if (rb != null) return rb; }
            return null;
        }

        internal static void Simulate()
        {
            colliders.RemoveAll(c => c.destroyed);
            bodies.RemoveAll(b => b.destroyed);
            foreach (var b in bodies.Where(b => !b.isKinematic && b.go.activeInHierarchy).ToList())
            {
                b.velocity += new Vector2(0, -9.81f * b.gravityScale * EngineLoop.Step);
                b.transform.position += (Vector3)(b.velocity * EngineLoop.Step);
            }
            var live = colliders.Where(c => c.enabled && c.go.activeInHierarchy).ToList();
            var body = live.ToDictionary(c => c, BodyOf);
            var box = live.ToDictionary(c => c, Box);
            var messages = new List<Action>();
            var seen = new HashSet<(int, int)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = 0; body[live[i]] is not null && j < live.Count; j++)
                {
                    Collider2D a = live[i], b = live[j];
                    Rigidbody2D ra = body[a], rb = body[b];
                    // A kinematic body counts here, so it collides with, and gets
                    // OnCollisionEnter2D from, static colliders and other kinematic bodies; by
                    // default Unity reports no contacts for those pairs.
                    if (j == i || rb is not null && (j < i || ra == rb)) continue; // each pair once, at least one on a body
                    var key = a.id < b.id ? (a.id, b.id) : (b.id, a.id);
                    bool trigger = a.isTrigger || b.isTrigger;
                    bool had = contacts.TryGetValue(key, out var old);
                    if (had && old.trigger != trigger) { if (old.trigger) Exit(a, b, messages); contacts.Remove(key); had = false; }
                    var (amin, amax) = box[a];
                    var (bmin, bmax) = box[b];
                    float ox = Math.Min(amax.x, bmax.x) - Math.Max(amin.x, bmin.x), oy = Math.Min(amax.y, bmax.y) - Math.Max(amin.y, bmin.y);
                    if (Math.Min(ox, oy) <= (had && !trigger ? -Touch : 0)) continue;
                    seen.Add(key);
                    if (!trigger)
                    {
                        var mover = ra != null && !ra.isKinematic ? ra : rb != null && !rb.isKinematic ? rb : null;
                        if (mover != null && ox > 0 && oy > 0)
                        {
                            PushOut(mover, box[mover == ra ? a : b], box[mover == ra ? b : a], ox, oy);
                            foreach (var c in live) if (body[c] == mover) box[c] = Box(c);
                        }
                    }
                    if (had) continue;
                    contacts[key] = (a, b, trigger);
                    if (trigger) messages.Add(() => { Tell(a, ra, "OnTriggerEnter2D", b); Tell(b, rb, "OnTriggerEnter2D", a); });
                    else messages.Add(() => { Tell(a, ra, "OnCollisionEnter2D", new Collision2D(b)); Tell(b, rb, "OnCollisionEnter2D", new Collision2D(a)); });
                }
            foreach (var kv in contacts.Where(kv => !seen.Contains(kv.Key)).ToList())
            {
                contacts.Remove(kv.Key);
                // Only trigger contacts get an exit message: a collision that ends sends no
                // OnCollisionExit2D, and no Stay messages are sent at all, unlike Unity.
                if (kv.Value.trigger) Exit(kv.Value.a, kv.Value.b, messages);
            }
            foreach (var m in messages) m();
        }

        static void Exit(Collider2D a, Collider2D b, List<Action> messages)
        {
            messages.Add(() => { Tell(a, BodyOf(a), "OnTriggerExit2D", b); Tell(b, BodyOf(b), "OnTriggerExit2D", a); });
        }

        // The collider's axis-aligned box: world position + offset, scaled by the world scale.
        static (Vector2 min, Vector2 max) Box(Collider2D c)
        {
            // Rotation is ignored and the box stays axis-aligned, whereas Unity's BoxCollider2D
            // turns with its transform.
            Vector3 s = c.transform.lossyScale, p = c.transform.position;
            var m = new Vector2(p.x + c.offset.x * s.x, p.y + c.offset.y * s.y);
            var h = new Vector2(Math.Abs(c.Extent.x * s.x) / 2, Math.Abs(c.Extent.y * s.y) / 2);
            return (m - h, m + h);
        }

        static void PushOut(Rigidbody2D mover, (Vector2 min, Vector2 max) me, (Vector2 min, Vector2 max) other, float ox, float oy)
        {
            Vector2 amin = me.min, amax = me.max, bmin = other.min, bmax = other.max;
            var v = mover.velocity;
            if (ox < oy)
            {
                float d = amin.x + amax.x >= bmin.x + bmax.x ? ox : -ox;
                mover.transform.position += new Vector3(d, 0);
                if (v.x * d < 0) v.x = 0;
            }
            else
            {
                float d = amin.y + amax.y >= bmin.y + bmax.y ? oy : -oy;
                mover.transform.position += new Vector3(0, d);
                if (v.y * d < 0) v.y = 0;
            }
            mover.velocity = v;
        }

        // The message goes to every script on the collider's object, and on its body's object.
        static void Tell(Collider2D c, Rigidbody2D body, string message, object arg)
        {
            Send(c.go, message, arg);
            if (body != null && body.go != c.go) Send(body.go, message, arg);
        }

        static void Send(GameObject g, string message, object arg)
        {
            if (g.destroyed || !g.activeInHierarchy) return;
            foreach (var mb in g.GetComponents<MonoBehaviour>()) EngineLoop.Send(mb, message, arg);
        }
    }
}
