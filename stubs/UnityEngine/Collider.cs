// Stand-in for the Unity engine's Collider: the base of the colliders, their shape in world space (placed by the
// transform's position, rotation and lossy scale) and a ray test on one collider; NGUI delivers touches only to objects
// with an enabled one. A plain Collider has no shape: only Box, Sphere and Capsule colliders take part in physics.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        public bool isTrigger { get; set; }

        internal override void Attach(GameObject go)
        {
            base.Attach(go);
            Physics.Register(this);
        }

        /// The rigidbody on this object or on the nearest parent that has one.
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var rb = t.gameObject.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            var s = WorldShape();
            return s != null && Physics.SweepOne(this, s, ray.origin, ray.origin, 0f, ray.direction, maxDistance, false, ref hitInfo);
        }

        internal bool Live { get { return !destroyed && enabled && gameObject != null && gameObject.activeInHierarchy; } }

        internal Shape WorldShape()
        {
            var t = transform;
            var s = t.lossyScale;
            s = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
            switch (this)
            {
                case BoxCollider box:
                    return Shape.Box(t.TransformPoint(box.center), t.rotation, Vector3.Scale(box.size, s) * 0.5f);
                case SphereCollider sphere:
                    var c = t.TransformPoint(sphere.center);
                    return Shape.Capsule(c, c, sphere.radius * Math.Max(s.x, Math.Max(s.y, s.z)));
                case CapsuleCollider capsule:
                    int d = capsule.direction;
                    float along = d == 0 ? s.x : d == 1 ? s.y : s.z;
                    float across = d == 0 ? Math.Max(s.y, s.z) : d == 1 ? Math.Max(s.x, s.z) : Math.Max(s.x, s.y);
                    float r = capsule.radius * across, half = Math.Max(0f, capsule.height * along * 0.5f - r);
                    var axis = t.rotation * (d == 0 ? Vector3.right : d == 1 ? Vector3.up : Vector3.forward);
                    var mid = t.TransformPoint(capsule.center);
                    return Shape.Capsule(mid - axis * half, mid + axis * half, r);
                default:
                    return null;
            }
        }
    }

    /// A collider's solid in world space: a box (centre, rotation, half extents), or the points within radius of the
    /// segment a-b (a capsule; a sphere when a == b).
    internal sealed class Shape
    {
        public bool box;
        public Vector3 a, b, center, half;
        public Quaternion rotation = Quaternion.identity, inverse = Quaternion.identity;
        public float radius, bound;

        public static Shape Box(Vector3 center, Quaternion rotation, Vector3 half)
        {
            return new Shape { box = true, center = center, rotation = rotation, inverse = Quaternion.Inverse(rotation), half = half, bound = half.magnitude };
        }

        public static Shape Capsule(Vector3 a, Vector3 b, float radius)
        {
            return new Shape { a = a, b = b, radius = radius, center = (a + b) * 0.5f, bound = (b - a).magnitude * 0.5f + radius };
        }

        public static Vector3 OnSegment(Vector3 p, Vector3 a, Vector3 b)
        {
            var ab = b - a;
            float len = ab.sqrMagnitude;
            return len < 1e-12f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len);
        }

        /// The point of the solid nearest p (p itself when inside).
        public Vector3 Closest(Vector3 p)
        {
            if (box)
            {
                var l = inverse * (p - center);
                l = new Vector3(Mathf.Clamp(l.x, -half.x, half.x), Mathf.Clamp(l.y, -half.y, half.y), Mathf.Clamp(l.z, -half.z, half.z));
                return center + rotation * l;
            }
            var q = OnSegment(p, a, b);
            var d = p - q;
            return d.magnitude <= radius ? p : q + d.normalized * radius;
        }

        public float Distance(Vector3 p)
        {
            if (!box) return (p - Closest(p)).magnitude;
            var l = inverse * (p - center);
            return new Vector3(Math.Max(0f, Math.Abs(l.x) - half.x), Math.Max(0f, Math.Abs(l.y) - half.y), Math.Max(0f, Math.Abs(l.z) - half.z)).magnitude;
        }

        /// The point of segment p-q nearest the solid (one inside it when the segment goes in).
        public Vector3 NearestOn(Vector3 p, Vector3 q)
        {
            var pq = q - p;
            float len = pq.sqrMagnitude;
            if (len < 1e-12f) return p;
            if (box) return p + pq * Least(0f, 1f, 40, 0f, s => Distance(p + pq * s));
            var ab = b - a;
            float e = ab.sqrMagnitude, c = Vector3.Dot(pq, p - a), t;
            if (e < 1e-12f) return p + pq * Mathf.Clamp01(-c / len);
            float f = Vector3.Dot(ab, p - a), k = Vector3.Dot(pq, ab), denom = len * e - k * k;
            t = denom > 1e-12f ? Mathf.Clamp01((k * f - c * e) / denom) : 0f;
            float u = (k * t + f) / e;
            if (u < 0f) t = Mathf.Clamp01(-c / len);
            else if (u > 1f) t = Mathf.Clamp01((k - c) / len);
            return p + pq * t;
        }

        /// Where in [lo, hi] a convex f is least, by golden section; or the first point tried where f is at most stop.
        public static float Least(float lo, float hi, int steps, float stop, Func<float, float> f)
        {
            const float r = 0.618034f;
            float x1 = hi - r * (hi - lo), x2 = lo + r * (hi - lo), f1 = f(x1), f2 = f(x2);
            for (int i = 0; i < steps; i++)
            {
                if (f1 <= stop) return x1;
                if (f2 <= stop) return x2;
                if (f1 <= f2) { hi = x2; x2 = x1; f2 = f1; x1 = hi - r * (hi - lo); f1 = f(x1); }
                else { lo = x1; x1 = x2; f1 = f2; x2 = lo + r * (hi - lo); f2 = f(x2); }
            }
            return f1 <= f2 ? x1 : x2;
        }

        public float Distance(Vector3 p, Vector3 q) { return Distance(NearestOn(p, q)); }

        /// For a point inside (or on) the solid: the way out through the nearest surface and how far it is.
        public Vector3 WayOut(Vector3 p, out float depth)
        {
            if (box)
            {
                var l = inverse * (p - center);
                float dx = half.x - Math.Abs(l.x), dy = half.y - Math.Abs(l.y), dz = half.z - Math.Abs(l.z);
                if (dx <= dy && dx <= dz) { depth = dx; return rotation * new Vector3(l.x < 0f ? -1f : 1f, 0f, 0f); }
                if (dy <= dz) { depth = dy; return rotation * new Vector3(0f, l.y < 0f ? -1f : 1f, 0f); }
                depth = dz;
                return rotation * new Vector3(0f, 0f, l.z < 0f ? -1f : 1f);
            }
            var v = p - OnSegment(p, a, b);
            depth = radius - v.magnitude;
            if (v.sqrMagnitude > 1e-12f) return v.normalized;
            var axis = b - a;
            return axis.sqrMagnitude < 1e-12f ? Vector3.up : Vector3.Cross(axis, Math.Abs(axis.normalized.y) < 0.9f ? Vector3.up : Vector3.right).normalized;
        }

        /// The outward normal of the surface where it is nearest p.
        public Vector3 Normal(Vector3 p)
        {
            var c = Closest(p);
            if ((p - c).sqrMagnitude > 1e-6f) return (p - c).normalized;
            float depth;
            return WayOut(p, out depth);
        }

        /// Whether two solids overlap, or come within slack of each other.
        public static bool Overlap(Shape x, Shape y, float slack)
        {
            if ((x.center - y.center).magnitude > x.bound + y.bound + slack) return false;
            if (!x.box) return y.Distance(x.a, x.b) <= x.radius + slack;
            if (!y.box) return x.Distance(y.a, y.b) <= y.radius + slack;
            Vector3[] xs = { x.rotation * Vector3.right, x.rotation * Vector3.up, x.rotation * Vector3.forward };
            Vector3[] ys = { y.rotation * Vector3.right, y.rotation * Vector3.up, y.rotation * Vector3.forward };
            var axes = new System.Collections.Generic.List<Vector3>(xs);
            axes.AddRange(ys);
            foreach (var u in xs)
                foreach (var w in ys)
                {
                    var n = Vector3.Cross(u, w);
                    if (n.sqrMagnitude > 1e-6f) axes.Add(n.normalized);
                }
            var d = y.center - x.center;
            foreach (var n in axes)
            {
                float rx = Math.Abs(Vector3.Dot(xs[0], n)) * x.half.x + Math.Abs(Vector3.Dot(xs[1], n)) * x.half.y + Math.Abs(Vector3.Dot(xs[2], n)) * x.half.z;
                float ry = Math.Abs(Vector3.Dot(ys[0], n)) * y.half.x + Math.Abs(Vector3.Dot(ys[1], n)) * y.half.y + Math.Abs(Vector3.Dot(ys[2], n)) * y.half.z;
                if (Math.Abs(Vector3.Dot(d, n)) > rx + ry + slack) return false;
            }
            return true;
        }
    }
}
