// Stand-in for the game engine (UnityEngine), which can't be had here: colliders, rigidbodies and
// raycasts. Rays hit sphere colliders and upright character-controller capsules on the layers the
// mask names; rigidbodies move by their velocity under gravity. No contacts or joints.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Impulse }

    public class Collider : Component
    {
        public Vector3 center;

        /// <summary>Distance along the ray to the surface, or -1 for a miss or an origin inside.</summary>
        internal virtual float Cast(Vector3 origin, Vector3 dir) => -1;

        internal static float Sphere(Vector3 origin, Vector3 dir, Vector3 c, float r)
        {
            Vector3 oc = origin - c;
            float b = Vector3.Dot(oc, dir), k = Vector3.Dot(oc, oc) - r * r;
            if (k < 0 || b * b - k < 0) return -1;
            float t = -b - (float)Math.Sqrt(b * b - k);
            return t >= 0 ? t : -1;
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override float Cast(Vector3 origin, Vector3 dir) => Sphere(origin, dir, transform.TransformPoint(center), radius);
    }

    /// <summary>An upright capsule of the given height and radius around center.</summary>
    public class CharacterController : Collider
    {
        public float radius = 0.5f, height = 2;

        public bool SimpleMove(Vector3 speed)
        {
            transform.position += new Vector3(speed.x, 0, speed.z) * Time.deltaTime;
            return true;
        }

        internal override float Cast(Vector3 origin, Vector3 dir)
        {
            Vector3 c = transform.TransformPoint(center);
            float half = Math.Max(height / 2 - radius, 0);
            float low = c.y - half, high = c.y + half;
            float y = Mathf.Clamp(origin.y, low, high);
            if (Vector3.Distance(origin, new Vector3(c.x, y, c.z)) < radius) return -1;
            float best = -1;
            float ox = origin.x - c.x, oz = origin.z - c.z, a = dir.x * dir.x + dir.z * dir.z;
            if (a > 1e-6f)
            {
                float b = ox * dir.x + oz * dir.z, k = ox * ox + oz * oz - radius * radius, disc = b * b - a * k;
                if (disc >= 0)
                {
                    float t = (-b - (float)Math.Sqrt(disc)) / a, hy = origin.y + dir.y * t;
                    if (t >= 0 && hy >= low && hy <= high) best = t;
                }
            }
            foreach (float end in new[] { low, high })
            {
                float t = Sphere(origin, dir, new Vector3(c.x, end, c.z), radius);
                if (t >= 0 && (best < 0 || t < best)) best = t;
            }
            return best;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        public bool useGravity = true;
        public Vector3 position => transform.position;

        /// <summary>Changes the velocity only; the turn that a force off the centre gives is left out.</summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode) =>
            velocity += mode == ForceMode.Impulse ? force / mass : force / mass * Time.deltaTime;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform => collider?.transform;
        /// <summary>The rigidbody of the collider's object or of the nearest object above it.</summary>
        public Rigidbody rigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody>() is Rigidbody r) return r;
                return null;
            }
        }
    }

    public static class Physics
    {
        internal static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);

        public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask) =>
            Raycast(origin, direction, out RaycastHit _, distance, layerMask);

        /// <summary>The nearest hit within distance; a ray that starts inside a collider misses it.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int layerMask)
        {
            hit = default;
            Vector3 dir = direction.normalized;
            float best = float.MaxValue;
            foreach (Collider c in StandIn.live.Where(g => (layerMask & (1 << g.layer)) != 0).SelectMany(g => g.components.OfType<Collider>()))
            {
                float t = c.Cast(origin, dir);
                if (t >= 0 && t <= distance && t < best)
                {
                    best = t;
                    hit = new RaycastHit { point = origin + dir * t, distance = t, collider = c };
                }
            }
            return hit.collider != null;
        }

        internal static void Step(float dt)
        {
            foreach (Rigidbody r in StandIn.live.SelectMany(g => g.components).OfType<Rigidbody>())
            {
                if (r.useGravity) r.velocity += gravity * dt;
                r.transform.position += r.velocity * dt;
            }
        }
    }
}
