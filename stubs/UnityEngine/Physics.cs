// Stand-in for the Unity engine's Physics: ray, sphere and capsule casts and sphere overlaps on the box, sphere and
// capsule colliders of active objects, filtered by the layer of the collider's object (triggers included, as Unity 4
// does by default). Casts report the nearest hit, or all hits nearest first; a cast does not report a collider it
// starts inside, except the *All casts of shapes, which report it at distance 0. Once a fixed step: the rigidbodies'
// motion, dynamic rigidbodies pushed out of static and kinematic colliders (sphere and capsule colliders only; no
// solver between two dynamic bodies), and the trigger and collision messages of overlapping colliders. Colliders on
// the UI layer (NGUI's touch boxes) stay out of the step.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = -1;
        const float Touch = 1e-4f;
        const float ContactSlack = 0.01f;

        static readonly List<Collider> colliders = new List<Collider>();
        static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        static Dictionary<long, Contact> contacts = new Dictionary<long, Contact>();

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        /// Forgets every collider, body and contact and hooks the fixed step; Engine.Start calls it.
        internal static void Reset()
        {
            colliders.Clear();
            bodies.Clear();
            contacts.Clear();
            gravity = new Vector3(0f, -9.81f, 0f);
            ProjectSettings.Reset();
            Engine.FixedStep -= Step;
            Engine.FixedStep += Step;
        }

        internal static void Register(Collider c) { colliders.Add(c); }

        internal static void Register(Rigidbody rb) { bodies.Add(rb); }

        // Queries

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit;
            return Raycast(origin, direction, out hit, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return First(Sweep(origin, origin, 0f, direction, maxDistance, layerMask, false), out hitInfo);
        }

        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit;
            return Raycast(ray.origin, ray.direction, out hit, maxDistance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Sweep(origin, origin, 0f, direction, maxDistance, layerMask, false).ToArray();
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return RaycastAll(ray.origin, ray.direction, maxDistance, layerMask);
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return First(Sweep(origin, origin, radius, direction, maxDistance, layerMask, false), out hitInfo);
        }

        public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return First(Sweep(point1, point2, radius, direction, maxDistance, layerMask, false), out hitInfo);
        }

        public static RaycastHit[] CapsuleCastAll(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Sweep(point1, point2, radius, direction, maxDistance, layerMask, true).ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            return Candidates(layerMask).Where(x => x.Value.Distance(position) <= radius).Select(x => x.Key).ToArray();
        }

        static bool First(List<RaycastHit> hits, out RaycastHit hitInfo)
        {
            hitInfo = hits.Count > 0 ? hits[0] : default(RaycastHit);
            return hits.Count > 0;
        }

        static IEnumerable<KeyValuePair<Collider, Shape>> Candidates(int layerMask)
        {
            foreach (var c in colliders.ToList())
            {
                if (!c.Live || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                var s = c.WorldShape();
                if (s != null) yield return new KeyValuePair<Collider, Shape>(c, s);
            }
        }

        /// Every collider the capsule a-b of radius r meets moving along direction within maxDistance, nearest first.
        static List<RaycastHit> Sweep(Vector3 a, Vector3 b, float r, Vector3 direction, float maxDistance, int layerMask, bool keepStartInside)
        {
            var hits = new List<RaycastHit>();
            foreach (var x in Candidates(layerMask))
            {
                var hit = new RaycastHit();
                if (SweepOne(x.Key, x.Value, a, b, r, direction, maxDistance, keepStartInside, ref hit)) hits.Add(hit);
            }
            return hits.OrderBy(h => h.distance).ToList();
        }

        internal static bool SweepOne(Collider c, Shape s, Vector3 a, Vector3 b, float r, Vector3 direction, float maxDistance, bool keepStartInside, ref RaycastHit hit)
        {
            var dir = direction.normalized;
            if (dir == Vector3.zero || !(maxDistance >= 0f)) return false;
            var mid = (a + b) * 0.5f;
            float reach = (b - a).magnitude * 0.5f + r + s.bound, along = Vector3.Dot(s.center - mid, dir);
            float across = (s.center - mid).sqrMagnitude - along * along;
            if (across > reach * reach) return false;
            float half = (float)Math.Sqrt(reach * reach - across), lo = Math.Max(0f, along - half), hi = Math.Min(maxDistance, along + half);
            if (hi < lo) return false;
            Func<float, float> gap = t => s.Distance(a + dir * t, b + dir * t) - r;
            if (lo == 0f && gap(0f) <= Touch)
            {
                if (keepStartInside) hit = new RaycastHit { point = Vector3.zero, normal = -dir, distance = 0f, collider = c };
                return keepStartInside;
            }
            float closest = Shape.Least(lo, hi, 40, 0f, gap), least = gap(closest);
            if (least > Touch) return false;
            float contact = least <= 0f ? 0f : Touch;
            hi = closest;
            for (int i = 0; i < 32; i++)
            {
                float m = (lo + hi) * 0.5f;
                if (gap(m) <= contact) hi = m; else lo = m;
            }
            var p = s.NearestOn(a + dir * hi, b + dir * hi);
            hit = new RaycastHit { point = s.Closest(p), normal = r > 1e-3f ? s.Normal(p) : s.WayOut(s.Closest(p), out _), distance = hi, collider = c };
            return true;
        }

        // The fixed step

        sealed class Contact
        {
            public Collider a, b;
            public bool trigger;
        }

        static void Step()
        {
            colliders.RemoveAll(c => c.destroyed);
            bodies.RemoveAll(rb => rb.destroyed);
            float dt = Time.fixedDeltaTime;
            foreach (var rb in bodies.ToList()) if (rb.Live) rb.Step(dt);
            int ui = LayerMask.NameToLayer("UI"), mask = ui < 0 ? AllLayers : ~(1 << ui);
            var live = Candidates(mask).ToList();
            foreach (var m in live)
            {
                var rb = m.Key.attachedRigidbody;
                if (rb == null || rb.isKinematic || m.Key.isTrigger || m.Value.box) continue;
                var shape = m.Value;
                foreach (var s in live)
                {
                    var srb = s.Key.attachedRigidbody;
                    if (s.Key.isTrigger || srb != null && !srb.isKinematic) continue;
                    if (PushOut(rb, shape, s.Value)) shape = m.Key.WorldShape();
                }
            }
            UpdateContacts(Candidates(mask).ToList());
        }

        /// Moves a dynamic body so that its sphere or capsule collider no longer sinks into a static solid.
        static bool PushOut(Rigidbody rb, Shape m, Shape wall)
        {
            if ((m.center - wall.center).magnitude > m.bound + wall.bound) return false;
            var p = wall.NearestOn(m.a, m.b);
            var q = wall.Closest(p);
            float d = (p - q).magnitude, depth;
            Vector3 n;
            if (d > 1e-5f) { n = (p - q) / d; depth = m.radius - d; }
            else { n = wall.WayOut(p, out depth); depth += m.radius; }
            if (depth <= 0f) return false;
            var push = rb.Freeze(n * depth);
            if (push.sqrMagnitude < 1e-12f) return false;
            rb.transform.position += push;
            n = push.normalized;
            float into = Vector3.Dot(rb.velocity, n);
            if (into < 0f) rb.velocity -= n * into;
            return true;
        }

        static void UpdateContacts(List<KeyValuePair<Collider, Shape>> live)
        {
            var now = new Dictionary<long, Contact>();
            foreach (var x in live)
            {
                var rx = x.Key.attachedRigidbody;
                if (rx == null) continue;
                foreach (var y in live)
                {
                    var ry = y.Key.attachedRigidbody;
                    if (ry == rx || ry != null && y.Key.GetInstanceID() < x.Key.GetInstanceID()) continue;
                    bool trigger = x.Key.isTrigger || y.Key.isTrigger;
                    if (!trigger && rx.isKinematic && (ry == null || ry.isKinematic)) continue;
                    if (!Shape.Overlap(x.Value, y.Value, trigger ? 0f : ContactSlack)) continue;
                    var first = x.Key.GetInstanceID() < y.Key.GetInstanceID() ? x.Key : y.Key;
                    var second = first == x.Key ? y.Key : x.Key;
                    now[Key(first, second)] = new Contact { a = first, b = second, trigger = trigger };
                }
            }
            var before = contacts;
            contacts = now;
            foreach (var pair in now) Send(pair.Value, before.ContainsKey(pair.Key) ? "Stay" : "Enter");
            foreach (var pair in before)
                if (!now.ContainsKey(pair.Key) && pair.Value.a.Live && pair.Value.b.Live) Send(pair.Value, "Exit");
        }

        static long Key(Collider a, Collider b) { return ((long)a.GetInstanceID() << 32) | (uint)b.GetInstanceID(); }

        static void Send(Contact c, string phase)
        {
            if (c.trigger)
            {
                Tell(c.a, "OnTrigger" + phase, c.b);
                Tell(c.b, "OnTrigger" + phase, c.a);
                return;
            }
            Tell(c.a, "OnCollision" + phase, new Collision(c.b));
            Tell(c.b, "OnCollision" + phase, new Collision(c.a));
        }

        /// Sends the message to the collider's object, and to its rigidbody's object when that is another one.
        static void Tell(Collider self, string message, object arg)
        {
            if (self.destroyed || self.gameObject.destroyed) return;
            Engine.SendMessage(self.gameObject, message, arg);
            var rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) Engine.SendMessage(rb.gameObject, message, arg);
        }
    }
}
