// Stand-in for the Unity engine, which does not run here: colliders centred on their transforms,
// rigidbodies without collision response, triggers, raycasts and overlap tests.
using System;
using System.Collections.Generic;
using System.Linq;
using N = System.Numerics;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool isTrigger;

        // The point of this shape nearest to p.
        internal abstract Vector3 Closest(Vector3 p);

        // How far along the ray the shape is first met, or -1.
        internal abstract float Hit(Ray ray);
    }

    public sealed class SphereCollider : Collider
    {
        /// <summary>
        /// Unity scales this radius by the largest axis of the transform's scale; this stub uses it
        /// as it is.
        /// </summary>
        public float radius = 0.5f;

        internal override Vector3 Closest(Vector3 p)
        {
            var away = p - transform.position;
            float length = away.magnitude;
            return length <= radius ? p : transform.position + away * (radius / length);
        }

        internal override float Hit(Ray ray)
        {
            var from = (ray.origin - transform.position).ToNumerics();
            float b = N.Vector3.Dot(from, ray.direction.ToNumerics());
            float disc = b * b - from.LengthSquared() + radius * radius;
            if (disc < 0)
                return -1;
            float t = -b - MathF.Sqrt(disc);
            return t >= 0 ? t : -b + MathF.Sqrt(disc) >= 0 ? 0 : -1;
        }
    }

    // Axis-aligned.
    public sealed class BoxCollider : Collider
    {
        /// <summary>
        /// Unity scales size by the transform and offsets the box by a center. This stub has
        /// neither, so the box is exactly size wide around the transform's position.
        /// </summary>
        public Vector3 size = Vector3.one;

        N.Vector3 Min => transform.position.ToNumerics() - size.ToNumerics() / 2;
        N.Vector3 Max => transform.position.ToNumerics() + size.ToNumerics() / 2;

        internal override Vector3 Closest(Vector3 p) => Vector3.From(N.Vector3.Clamp(p.ToNumerics(), Min, Max));

        internal override float Hit(Ray ray)
        {
            var o = ray.origin.ToNumerics();
            var d = ray.direction.ToNumerics();
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (d[i] == 0)
                {
                    if (o[i] < Min[i] || o[i] > Max[i])
                        return -1;
                    continue;
                }
                float t1 = (Min[i] - o[i]) / d[i], t2 = (Max[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near > far || far < 0 ? -1 : Math.Max(near, 0);
        }

        internal bool Overlaps(BoxCollider other) =>
            N.Vector3.Min(Max, other.Max) is var high && N.Vector3.Max(Min, other.Min) is var low && high.X > low.X && high.Y > low.Y && high.Z > low.Z;
    }

    public enum ForceMode { Acceleration }

    public sealed class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;
        Vector3 acceleration;

        public Vector3 position
        {
            get => transform.position;
            set => transform.position = value;
        }

        public void AddForce(Vector3 force, ForceMode mode) => acceleration = acceleration + force;

        internal void Step()
        {
            velocity = velocity + ((useGravity ? Physics.gravity : Vector3.zero) + acceleration) * Time.deltaTime;
            acceleration = Vector3.zero;
            position = position + velocity * Time.deltaTime;
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        // The nearest hit, triggers included.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask = ~0)
        {
            hitInfo = default;
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                float t = (layerMask & 1 << c.gameObject.layer) == 0 ? -1 : c.Hit(ray);
                if (t >= 0 && t <= maxDistance)
                {
                    maxDistance = t;
                    hitInfo = new RaycastHit { collider = c, point = ray.origin + ray.direction * t };
                }
            }
            return hitInfo.collider != null;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            Object.FindObjectsOfType<Collider>().Where(c => Vector3.Distance(c.Closest(position), position) < radius).ToArray();

        static bool Overlap(Collider a, Collider b)
        {
            if (a is SphereCollider s)
                return Vector3.Distance(b.Closest(s.transform.position), s.transform.position) < s.radius;
            return b is SphereCollider ? Overlap(b, a) : ((BoxCollider)a).Overlaps((BoxCollider)b);
        }

        // Moves the bodies, then sends OnTriggerEnter on the first step a pair overlaps and
        // OnTriggerStay on the later ones, to the scripts on each collider's own object.
        internal static void Step()
        {
            foreach (var body in Object.FindObjectsOfType<Rigidbody>())
                body.Step();
            var colliders = Object.FindObjectsOfType<Collider>();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody bodyA = a.GetComponentInParent<Rigidbody>(), bodyB = b.GetComponentInParent<Rigidbody>();
                    if ((a.isTrigger || b.isTrigger) && (bodyA is not null || bodyB is not null) && bodyA != bodyB && Overlap(a, b))
                    {
                        string message = touching.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter";
                        now.Add((a, b));
                        foreach (var (target, other) in new[] { (a, b), (b, a) })
                            foreach (var c in target.gameObject.components.ToArray())
                                Engine.Send(c, message, other);
                    }
                }
            // A pair that stops overlapping is simply left out of the new set. No OnTriggerExit is
            // sent, while Unity sends one.
            touching = now;
        }
    }
}
