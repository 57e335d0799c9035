// Stand-in for the Unity engine: rigid bodies, colliders, the trigger and collision messages, raycasts.
// Plain physics: bodies move by velocity, force, gravity and drag; overlapping shapes send messages;
// non-kinematic bodies rest on a terrain's surface, and a body's triggers that reach it meet its collider.
// Bodies do not push each other apart.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public bool isKinematic, useGravity = true;
        public float drag, angularDrag = 0.05f, mass = 1f;
        public RigidbodyConstraints constraints;
        internal Vector3 force, torque;
        internal bool sleeping;

        /// <summary>
        /// The ForceMode overload rescales only Impulse; Acceleration and VelocityChange are added
        /// as a plain force divided by mass over the step, unlike Unity, where both ignore mass and
        /// VelocityChange alters velocity at once.
        /// </summary>
        public void AddForce(Vector3 f) { force += f; sleeping = false; }
        /// <summary>An impulse is a force that acts for one fixed step.</summary>
        public void AddForce(Vector3 f, ForceMode mode) => AddForce(mode == ForceMode.Impulse ? f / Time.fixedDeltaTime : f);
        public void AddRelativeTorque(Vector3 t) { torque += transform.rotation * t; sleeping = false; }
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius) =>
            AddExplosionForce(explosionForce, explosionPosition, explosionRadius, 0f);
        /// <summary>Falls off with distance to nothing at the radius; upwardsModifier lowers the blast's centre.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
        {
            Vector3 from = explosionPosition - Vector3.up * upwardsModifier;
            Vector3 d = transform.position - from;
            float dist = d.magnitude;
            if (explosionRadius > 0 && dist > explosionRadius) return;
            float scale = explosionRadius > 0 ? 1f - dist / explosionRadius : 1f;
            AddForce((dist > 1e-4f ? d / dist : Vector3.up) * explosionForce * scale);
        }
        /// <summary>
        /// A sleeping body stays asleep when its velocity is set, since only AddForce,
        /// AddRelativeTorque and WakeUp clear the flag here; Unity wakes a body whose velocity is
        /// set.
        /// </summary>
        public void Sleep() { sleeping = true; velocity = Vector3.zero; angularVelocity = Vector3.zero; }
        public void WakeUp() => sleeping = false;
        public bool IsSleeping() => sleeping;
    }

    public class Collider : Component
    {
        public bool enabled = true, isTrigger;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        internal virtual Shape WorldShape() => new Shape { a = transform.position, b = transform.position };
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override Shape WorldShape()
        {
            Vector3 p = transform.TransformPoint(center), s = transform.lossyScale;
            return new Shape { a = p, b = p, r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))) };
        }
    }

    /// <summary>A terrain's collider: its shape is the surface of the Terrain it belongs to (Terrain.Collider).</summary>
    public class TerrainCollider : Collider { }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f, height = 2f;
        internal override Shape WorldShape()
        {
            Vector3 s = transform.lossyScale;
            float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.z)), half = Math.Max(height * Math.Abs(s.y) / 2f - r, 0f);
            Vector3 p = transform.TransformPoint(center), up = transform.up * half;
            return new Shape { a = p - up, b = p + up, r = r };
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        internal override Shape WorldShape() => new Shape
        {
            box = true, a = transform.TransformPoint(center), rot = transform.rotation,
            half = Vector3.Scale(size, transform.lossyScale) * 0.5f
        };
    }

    /// <summary>There are no meshes here: a mesh collider is its bounds, a box of the given size.</summary>
    public class MeshCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        internal override Shape WorldShape() => new Shape
        {
            box = true, a = transform.TransformPoint(center), rot = transform.rotation,
            half = Vector3.Scale(size, transform.lossyScale) * 0.5f
        };
    }

    /// <summary>A segment a-b swept by radius r, or an oriented box (centre a, rotation rot, half extents).</summary>
    internal struct Shape
    {
        public Vector3 a, b, half;
        public float r;
        public bool box;
        public Quaternion rot;

        public (Vector3 min, Vector3 max) Bounds()
        {
            if (!box)
                return (new Vector3(Math.Min(a.x, b.x) - r, Math.Min(a.y, b.y) - r, Math.Min(a.z, b.z) - r),
                        new Vector3(Math.Max(a.x, b.x) + r, Math.Max(a.y, b.y) + r, Math.Max(a.z, b.z) + r));
            Vector3 ext = Abs(rot * new Vector3(half.x, 0, 0)) + Abs(rot * new Vector3(0, half.y, 0)) + Abs(rot * new Vector3(0, 0, half.z));
            return (a - ext, a + ext);
        }
        static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));

        public Vector3 ClosestInBox(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(rot) * (p - a);
            l = new Vector3(Mathf.Clamp(l.x, -half.x, half.x), Mathf.Clamp(l.y, -half.y, half.y), Mathf.Clamp(l.z, -half.z, half.z));
            return a + rot * l;
        }

        public static Vector3 ClosestOnSegment(Vector3 a, Vector3 b, Vector3 p)
        {
            Vector3 ab = b - a;
            float len = ab.sqrMagnitude;
            return len < 1e-10f ? a : a + ab * Mathf.Clamp(Vector3.Dot(p - a, ab) / len, 0f, 1f);
        }

        static float SegmentDistance(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2)
        {
            Vector3 c2 = ClosestOnSegment(p2, q2, p1);
            Vector3 c1 = ClosestOnSegment(p1, q1, c2);
            for (int i = 0; i < 4; i++) { c2 = ClosestOnSegment(p2, q2, c1); c1 = ClosestOnSegment(p1, q1, c2); }
            return (c1 - c2).magnitude;
        }

        public static bool Overlap(Shape s, Shape t)
        {
            // Two boxes overlap here whenever their world-axis bounds do, so rotated boxes can
            // meet without touching, unlike Unity, which tests their true shapes.
            if (s.box && t.box)
            {
                var (smin, smax) = s.Bounds();
                var (tmin, tmax) = t.Bounds();
                return smin.x <= tmax.x && tmin.x <= smax.x && smin.y <= tmax.y && tmin.y <= smax.y && smin.z <= tmax.z && tmin.z <= smax.z;
            }
            if (t.box) (s, t) = (t, s);
            if (s.box)
            {
                Vector3 p = ClosestOnSegment(t.a, t.b, s.a);
                for (int i = 0; i < 4; i++) p = ClosestOnSegment(t.a, t.b, s.ClosestInBox(p));
                return (s.ClosestInBox(p) - p).magnitude <= t.r;
            }
            return SegmentDistance(s.a, s.b, t.a, t.b) <= s.r + t.r;
        }

        /// <summary>Distance along the ray to where it enters the shape; none when it starts inside.</summary>
        public float? Ray(Vector3 o, Vector3 d)
        {
            if (box)
            {
                Vector3 lo = Quaternion.Inverse(rot) * (o - a), ld = Quaternion.Inverse(rot) * d;
                float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
                float[] org = { lo.x, lo.y, lo.z }, dir = { ld.x, ld.y, ld.z }, h = { half.x, half.y, half.z };
                for (int i = 0; i < 3; i++)
                {
                    if (Math.Abs(dir[i]) < 1e-8f) { if (Math.Abs(org[i]) > h[i]) return null; continue; }
                    float t1 = (-h[i] - org[i]) / dir[i], t2 = (h[i] - org[i]) / dir[i];
                    tmin = Math.Max(tmin, Math.Min(t1, t2));
                    tmax = Math.Min(tmax, Math.Max(t1, t2));
                }
                return tmin <= tmax && tmin > 0 ? tmin : (float?)null;
            }
            float? best = null;
            // A capsule is tested as nine spheres along its segment, so a ray can pass between
            // them and miss, unlike Unity, which hits the whole capsule.
            int n = (b - a).sqrMagnitude < 1e-8f ? 1 : 9;
            for (int i = 0; i < n; i++)
            {
                Vector3 c = n == 1 ? a : Vector3.Lerp(a, b, i / (float)(n - 1));
                Vector3 oc = o - c;
                float bq = Vector3.Dot(oc, d), cq = oc.sqrMagnitude - r * r;
                if (cq <= 0) return null;
                float disc = bq * bq - cq;
                if (disc < 0) continue;
                float t = -bq - (float)Math.Sqrt(disc);
                if (t > 0 && (best == null || t < best)) best = t;
            }
            return best;
        }

        public float Bottom() => box ? Bounds().min.y : Math.Min(a.y, b.y) - r;
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform => gameObject.transform;
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform { get; internal set; }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static readonly HashSet<(Object, Object)> touching = new HashSet<(Object, Object)>();

        internal static void Clear() => touching.Clear();

        static IEnumerable<T> Live<T>() where T : Component => Engine.FindAll<T>().Where(c => !c.destroyed);

        internal static void Step(float dt)
        {
            foreach (Rigidbody rb in Live<Rigidbody>().ToList()) Move(rb, dt);

            var colliders = Live<Collider>().Where(c => c.enabled).Select(c => (c, s: c.WorldShape(), rb: c.attachedRigidbody)).ToList();
            var bounds = colliders.Select(x => x.s.Bounds()).ToList();
            var order = Enumerable.Range(0, colliders.Count).OrderBy(i => bounds[i].min.x).ToList();
            var now = new HashSet<(Object, Object)>();
            for (int i = 0; i < order.Count; i++)
                for (int j = i + 1; j < order.Count; j++)
                {
                    int p = order[i], q = order[j];
                    if (bounds[q].min.x > bounds[p].max.x) break;
                    var (bp, bq) = (bounds[p], bounds[q]);
                    if (bp.min.y > bq.max.y || bq.min.y > bp.max.y || bp.min.z > bq.max.z || bq.min.z > bp.max.z) continue;
                    var (c1, c2) = (colliders[p].c, colliders[q].c);
                    if (colliders[p].rb != null && colliders[p].rb == colliders[q].rb) continue;
                    if (!Shape.Overlap(colliders[p].s, colliders[q].s)) continue;
                    var key = Key(c1, c2);
                    now.Add(key);
                    if (!touching.Contains(key)) Enter(c1, c2);
                }
            var resting = colliders.Where(x => x.rb != null && (x.c.isTrigger || !x.rb.isKinematic)).ToList();
            foreach (Terrain terrain in Live<Terrain>().ToList())
                foreach (var (c, start, rb) in resting)
                {
                    // A lift moves a body only up: whether it is over this terrain is read from where the step began.
                    float ground = terrain.SampleHeight(start.a);
                    if (float.IsNaN(ground) || c.destroyed || !c.isTrigger && rb.isKinematic) continue;
                    Shape s = c.WorldShape(); // where the lifts before left the body: it is lifted once, not once per terrain and collider
                    if (s.Bottom() > ground + 0.01f) continue;
                    if (c.isTrigger)
                    {
                        // A body's trigger that reaches the surface meets the terrain's collider, as in Unity.
                        var contact = Key(c, terrain.Collider);
                        now.Add(contact);
                        if (!touching.Contains(contact)) Enter(c, terrain.Collider);
                        continue;
                    }
                    var key = Key(c, terrain);
                    now.Add(key);
                    if (!touching.Contains(key))
                    {
                        // The body's Collision has no collider set, where Unity's would carry the
                        // terrain's collider.
                        Engine.SendToObject(rb.gameObject, "OnCollisionEnter", new Collision { gameObject = terrain.gameObject });
                        Engine.SendToObject(terrain.gameObject, "OnCollisionEnter", new Collision { gameObject = rb.gameObject, collider = c });
                    }
                    if (!rb.destroyed && s.Bottom() < ground)
                    {
                        rb.transform.position += new Vector3(0, ground - s.Bottom(), 0);
                        if (rb.velocity.y < 0) rb.velocity = new Vector3(rb.velocity.x, 0, rb.velocity.z);
                    }
                }
            // Only OnTriggerExit is sent on parting: there is no OnCollisionExit, OnCollisionStay
            // or OnTriggerStay here, unlike Unity, which sends all three.
            foreach (var key in touching.Where(k => !now.Contains(k)).OrderBy(k => (k.Item1.serial, k.Item2.serial)).ToList())
                if (!now.Contains(key) && key.Item1 is Collider c1 && key.Item2 is Collider c2 && Live(c1) && Live(c2) && (c1.isTrigger || c2.isTrigger))
                {
                    Deliver(c1, "OnTriggerExit", c2);
                    Deliver(c2, "OnTriggerExit", c1);
                }
            touching.Clear();
            touching.UnionWith(now);
        }

        static bool Live(Collider c) => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy;

        static (Object, Object) Key(Object a, Object b) =>
            a.serial < b.serial ? (a, b) : (b, a);

        static void Enter(Collider c1, Collider c2)
        {
            // Trigger messages go out even when neither collider has a Rigidbody, unlike Unity,
            // which needs a Rigidbody on one of the two.
            if (c1.isTrigger || c2.isTrigger)
            {
                Deliver(c1, "OnTriggerEnter", c2);
                Deliver(c2, "OnTriggerEnter", c1);
            }
            else if (c1.attachedRigidbody is { isKinematic: false } || c2.attachedRigidbody is { isKinematic: false })
            {
                Deliver(c1, "OnCollisionEnter", new Collision { gameObject = Owner(c2), collider = c2 });
                Deliver(c2, "OnCollisionEnter", new Collision { gameObject = Owner(c1), collider = c1 });
            }
        }

        static GameObject Owner(Collider c) => c.attachedRigidbody?.gameObject ?? c.gameObject;

        /// <summary>To the collider's own object and to the object of its Rigidbody, once each.</summary>
        static void Deliver(Collider c, string message, object arg)
        {
            if (!Live(c)) return;
            Engine.SendToObject(c.gameObject, message, arg);
            GameObject body = c.attachedRigidbody?.gameObject;
            if (body != null && body != c.gameObject) Engine.SendToObject(body, message, arg);
        }

        static void Move(Rigidbody rb, float dt)
        {
            Vector3 f = rb.force, t = rb.torque;
            rb.force = rb.torque = Vector3.zero;
            if (rb.isKinematic || rb.sleeping) return;
            Vector3 v = rb.velocity + f * (dt / Math.Max(rb.mass, 1e-4f));
            if (rb.useGravity) v += gravity * dt;
            v *= Mathf.Clamp(1f - rb.drag * dt, 0f, 1f);
            RigidbodyConstraints k = rb.constraints;
            if ((k & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
            if ((k & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
            if ((k & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
            rb.velocity = v;
            rb.transform.position += v * dt;

            Vector3 w = (rb.angularVelocity + t * (dt / Math.Max(rb.mass, 1e-4f))) * Mathf.Clamp(1f - rb.angularDrag * dt, 0f, 1f);
            if ((k & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0;
            if ((k & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0;
            if ((k & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0;
            rb.angularVelocity = w;
            float angle = w.magnitude * dt * 180f / (float)Math.PI;
            if (angle > 1e-6f)
            {
                Vector3 axis = w.normalized;
                float s = (float)Math.Sin(angle * Math.PI / 360.0);
                rb.transform.rotation = new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(angle * Math.PI / 360.0)) * rb.transform.rotation;
            }
        }

        /// <summary>The nearest collider or terrain surface on the ray within the distance; objects on layer 2
        /// (Ignore Raycast) are passed over, and a shape the ray starts inside is not hit, as in Unity.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            Vector3 d = direction.normalized;
            float best = maxDistance;
            bool found = false;
            foreach (Collider c in Live<Collider>().Where(c => c.enabled && c.gameObject.layer != 2))
            {
                Shape s = c.WorldShape();
                float? t = s.Ray(origin, d);
                if (t == null || t > best) continue;
                best = t.Value;
                found = true;
                Vector3 p = origin + d * best;
                // A box hit takes the direction from the box's centre as its normal, not the face
                // normal that Unity gives.
                Vector3 n = s.box ? (p - s.a).normalized : (p - Shape.ClosestOnSegment(s.a, s.b, p)).normalized;
                hitInfo = new RaycastHit { point = p, normal = n, distance = best, collider = c, transform = (c.attachedRigidbody?.transform) ?? c.transform };
            }
            foreach (Terrain terrain in Live<Terrain>().Where(t => t.gameObject.layer != 2))
            {
                float? t = terrain.Ray(origin, d, best);
                if (t == null) continue;
                best = t.Value;
                found = true;
                Vector3 p = origin + d * best;
                // A terrain hit leaves collider null here, while Unity's hit names the
                // TerrainCollider.
                hitInfo = new RaycastHit { point = p, normal = terrain.Normal(p), distance = best, transform = terrain.transform };
            }
            return found;
        }
    }
}
