// Stand-in for the Unity engine API (not the engine): Physics2D queries and the plain physics step the host runs each frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Physics2D
    {
        public const int AllLayers = -1;
        const float ContactTolerance = 0.001f;

        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);
        public static bool queriesHitTriggers { get; set; } = true;

        static HashSet<Pair> s_Contacts = new HashSet<Pair>();
        static HashSet<Pair> s_Triggers = new HashSet<Pair>();

        // A zero direction is a point test at the origin; a ray that starts inside a collider hits it at distance 0.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = AllLayers)
        {
            // The default mask here is AllLayers, so colliders on the Ignore Raycast layer are
            // hit; Unity's default for Raycast, DefaultRaycastLayers, leaves that layer out.
            RaycastHit2D[] hits = RaycastAll(origin, direction, distance, layerMask);
            return hits.Length > 0 ? hits[0] : new RaycastHit2D();
        }

        // Nearest first; equal distances by lower z.
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = AllLayers)
        {
            Vector2 dir = direction.normalized;
            bool pointTest = dir.x == 0f && dir.y == 0f;
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Collider2D c in QueryColliders(layerMask))
            {
                float d;
                if (c.Contains(origin)) d = 0f;
                else if (pointTest || !c.RayCross(origin, dir, distance, out d)) continue;
                hits.Add(new RaycastHit2D(c, d));
            }
            return hits.OrderBy(h => h.distance).ThenBy(h => h.collider.transform.position.z).ToArray();
        }

        // The collider with the lowest z when several overlap the point.
        public static Collider2D OverlapPoint(Vector2 point, int layerMask = AllLayers)
        {
            return OverlapPointAll(point, layerMask).FirstOrDefault();
        }

        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = AllLayers)
        {
            return QueryColliders(layerMask).Where(c => c.Contains(point)).OrderBy(c => c.transform.position.z).ToArray();
        }

        static IEnumerable<Collider2D> QueryColliders(int layerMask)
        {
            return LiveColliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && (queriesHitTriggers || !c.isTrigger));
        }

        static List<Collider2D> LiveColliders()
        {
            List<Collider2D> list = new List<Collider2D>();
            foreach (GameObject go in Host.AllGameObjects)
            {
                if (!go.activeInHierarchy) continue;
                foreach (Collider2D c in go.GetComponents<Collider2D>())
                    if (c.enabled) list.Add(c);
            }
            return list;
        }

        // One frame: bodies fall and move, a falling body stops on top of a solid collider that has no moving body,
        // then OnCollisionEnter2D for new contacts and OnTriggerExit2D/OnTriggerEnter2D for changed trigger overlaps.
        internal static void Step(float dt)
        {
            List<Collider2D> colliders = LiveColliders();
            List<Rigidbody2D> bodies = new List<Rigidbody2D>();
            foreach (GameObject go in Host.AllGameObjects)
                if (go.activeInHierarchy) bodies.AddRange(go.GetComponents<Rigidbody2D>());
            List<Message> messages = new List<Message>();
            Rigidbody2D[] attached = colliders.Select(c => c.attachedRigidbody).ToArray();

            // Unlike Unity, dynamic bodies never collide with each other or from the side: only
            // non-trigger colliders with no body or a kinematic body act as floors, and only from
            // above.
            List<Collider2D> floors = colliders.Where((c, i) => !c.isTrigger && (attached[i] == null || attached[i].isKinematic)).ToList();
            HashSet<Pair> contacts = new HashSet<Pair>();
            foreach (Rigidbody2D body in bodies)
            {
                if (body.isKinematic)
                {
                    if (body.velocity.x != 0f || body.velocity.y != 0f) body.transform.position += (Vector3)(body.velocity * dt);
                    continue;
                }
                Vector2 v = body.velocity + (gravity * body.gravityScale + body.m_Force / body.mass) * dt;
                v *= 1f / (1f + dt * body.drag);
                float w = body.angularVelocity * (1f / (1f + dt * body.angularDrag));
                body.m_Force = Vector2.zero;
                if ((body.constraints & RigidbodyConstraints2D.FreezePositionX) != 0) v.x = 0f;
                if ((body.constraints & RigidbodyConstraints2D.FreezePositionY) != 0) v.y = 0f;
                if ((body.constraints & RigidbodyConstraints2D.FreezeRotation) != 0) w = 0f;

                List<Collider2D> own = colliders.Where((c, i) => !c.isTrigger && ReferenceEquals(attached[i], body)).ToList();
                List<Bounds> before = own.Select(c => c.bounds).ToList();
                body.transform.position += (Vector3)(v * dt);
                if (w != 0f) body.transform.rotation = Quaternion.AngleAxis(w * dt, Vector3.forward) * body.transform.rotation;

                // Landing: a collider bottom that was on or above a floor's top and is now at or below it.
                bool landed = false, resting = false;
                float lift = 0f;
                if (v.y < 0f)
                {
                    for (int i = 0; i < own.Count; i++)
                    {
                        Bounds now = own[i].bounds;
                        foreach (Collider2D floor in floors)
                        {
                            Bounds fb = floor.bounds;
                            // Landing is judged on axis-aligned bounds, so a circle or a rotated
                            // box lands by its enclosing box rather than its shape as in Unity,
                            // and the layer collision matrix is not consulted.
                            if (!OverlapX(now, fb) || before[i].min.y < fb.max.y - ContactTolerance || now.min.y > fb.max.y) continue;
                            landed = true;
                            resting |= before[i].min.y <= fb.max.y + ContactTolerance;
                            lift = Mathf.Max(lift, fb.max.y - now.min.y);
                        }
                    }
                }
                Vector2 impact = v;
                // A landing stops the body; one that already touched the floor only loses its fall, so it can still slide.
                if (landed)
                {
                    body.transform.position += new Vector3(0f, lift, 0f);
                    if (resting) v.y = 0f;
                    else
                    {
                        v = Vector2.zero;
                        w = 0f;
                    }
                }
                body.velocity = v;
                body.angularVelocity = w;

                foreach (Collider2D c in own)
                {
                    Bounds cb = c.bounds;
                    foreach (Collider2D floor in floors)
                    {
                        Bounds fb = floor.bounds;
                        if (!OverlapX(cb, fb) || Mathf.Abs(cb.min.y - fb.max.y) > ContactTolerance) continue;
                        Pair pair = new Pair(c, floor);
                        contacts.Add(pair);
                        if (s_Contacts.Contains(pair)) continue;
                        Rigidbody2D floorBody = floor.attachedRigidbody;
                        Vector2 floorVelocity = floorBody != null ? floorBody.velocity : Vector2.zero;
                        // Only OnCollisionEnter2D is sent; Unity also sends OnCollisionStay2D
                        // while a contact lasts and OnCollisionExit2D when it ends, and neither
                        // exists here.
                        AddSide(messages, c, "OnCollisionEnter2D", new Collision2D(floor, c, floorVelocity - impact));
                        AddSide(messages, floor, "OnCollisionEnter2D", new Collision2D(c, floor, impact - floorVelocity));
                    }
                }
            }
            s_Contacts = contacts;

            HashSet<Pair> triggers = new HashSet<Pair>();
            Bounds[] bounds = colliders.Select(c => c.bounds).ToArray();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    if (!colliders[i].isTrigger && !colliders[j].isTrigger) continue;
                    if ((attached[i] == null && attached[j] == null) || ReferenceEquals(attached[i], attached[j])) continue;
                    Bounds ab = bounds[i], bb = bounds[j];
                    // Trigger overlap is tested on axis-aligned bounds and ignores layers, where
                    // Unity uses the collider shapes and the layer collision matrix.
                    if (OverlapX(ab, bb) && ab.min.y <= bb.max.y && ab.max.y >= bb.min.y) triggers.Add(new Pair(colliders[i], colliders[j]));
                }
            }
            foreach (Pair p in s_Triggers)
            {
                if (triggers.Contains(p)) continue;
                AddSide(messages, p.a, "OnTriggerExit2D", p.b);
                AddSide(messages, p.b, "OnTriggerExit2D", p.a);
            }
            foreach (Pair p in triggers)
            {
                if (s_Triggers.Contains(p)) continue;
                AddSide(messages, p.a, "OnTriggerEnter2D", p.b);
                // No OnTriggerStay2D is sent for pairs that stay overlapping, unlike Unity.
                AddSide(messages, p.b, "OnTriggerEnter2D", p.a);
            }
            s_Triggers = triggers;

            foreach (Message m in messages)
                if (m.target) m.target.SendMessageInternal(m.name, m.arg);
        }

        static bool OverlapX(Bounds a, Bounds b) { return a.min.x <= b.max.x && a.max.x >= b.min.x; }

        // To the collider's object and, if elsewhere, its rigidbody's object.
        static void AddSide(List<Message> messages, Collider2D c, string name, object arg)
        {
            if (!c) return;
            messages.Add(new Message(c.gameObject, name, arg));
            Rigidbody2D rb = c.attachedRigidbody;
            if (rb != null && !ReferenceEquals(rb.gameObject, c.gameObject)) messages.Add(new Message(rb.gameObject, name, arg));
        }

        struct Message
        {
            public readonly GameObject target;
            public readonly string name;
            public readonly object arg;
            public Message(GameObject target, string name, object arg) { this.target = target; this.name = name; this.arg = arg; }
        }

        // Unordered pair compared by reference (destroyed objects must not compare equal).
        struct Pair : IEquatable<Pair>
        {
            public readonly Collider2D a;
            public readonly Collider2D b;
            public Pair(Collider2D a, Collider2D b) { this.a = a; this.b = b; }
            public bool Equals(Pair o)
            {
                return (ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b)) || (ReferenceEquals(a, o.b) && ReferenceEquals(b, o.a));
            }
            public override bool Equals(object o) { return o is Pair && Equals((Pair)o); }
            public override int GetHashCode() { return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b); }
        }
    }
}
