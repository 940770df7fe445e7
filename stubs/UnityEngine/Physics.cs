// Stand-in for the Unity engine (not to be had here): colliders as boxes, a character controller that
// stops on solid colliders, and raycasts. Trigger messages are sent by Engine.cs.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;
        /// <summary>The box, in the object's own axes; set by the scene builder.</summary>
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);

        /// <summary>The object whose Rigidbody or CharacterController carries this collider, if any.</summary>
        internal GameObject Body()
        {
            for (var t = transform; !(t is null); t = t.parentTransform)
                if (t.gameObject.components.Any(c => c is Rigidbody || c is CharacterController)) return t.gameObject;
            return null;
        }

        /// <summary>The axis-aligned box around the turned box.</summary>
        internal (Vector3 min, Vector3 max) Bounds()
        {
            var rotation = transform.rotation;
            var middle = transform.position + rotation * center;
            var ax = rotation * Vector3.right * (size.x / 2);
            var ay = rotation * Vector3.up * (size.y / 2);
            var az = rotation * Vector3.forward * (size.z / 2);
            var half = new Vector3(
                Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
                Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
            return (middle - half, middle + half);
        }

        internal static bool Overlap((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b, int skipAxis = -1)
        {
            for (int i = 0; i < 3; i++)
                if (i != skipAxis && (a.min.Get(i) >= b.max.Get(i) - 1e-4f || b.min.Get(i) >= a.max.Get(i) - 1e-4f)) return false;
            return true;
        }
    }

    public class BoxCollider : Collider { }

    /// <summary>
    /// Treated as the same box as any Collider, from center and size; Unity's CapsuleCollider is a
    /// capsule given by center, radius, height and direction.
    /// </summary>
    public class CapsuleCollider : Collider { }

    /// <summary>
    /// Empty here, so an object with it is neither pulled by gravity nor pushed by contacts, unlike
    /// Unity's Rigidbody, which the physics step simulates.
    /// </summary>
    public class Rigidbody : Component { }

    public class CharacterController : Collider
    {
        /// <summary>Moves axis by axis and stops at the face of any solid collider in the way.</summary>
        public void Move(Vector3 motion)
        {
            // Returns nothing and applies no slope limit, step offset or skin width; Unity's Move
            // returns CollisionFlags and handles all three.
            var solids = Engine.Colliders().Where(c => !c.isTrigger && c.Body() != gameObject).ToList();
            for (int axis = 0; axis < 3; axis++)
            {
                float step = motion.Get(axis);
                if (step == 0) continue;
                var me = Bounds();
                foreach (var solid in solids)
                {
                    var box = solid.Bounds();
                    if (!Overlap(me, box, axis)) continue;
                    if (step > 0 && me.max.Get(axis) <= box.min.Get(axis) + 1e-4f)
                        step = Math.Min(step, box.min.Get(axis) - me.max.Get(axis));
                    else if (step < 0 && me.min.Get(axis) >= box.max.Get(axis) - 1e-4f)
                        step = Math.Max(step, box.max.Get(axis) - me.min.Get(axis));
                }
                transform.position += new Vector3(axis == 0 ? step : 0, axis == 1 ? step : 0, axis == 2 ? step : 0);
            }
        }
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        internal Vector3 origin { get; }
        internal Vector3 direction { get; }
    }

    public struct RaycastHit
    {
        public Vector3 normal { get; internal set; }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Cast(ray, float.PositiveInfinity, out hitInfo);

        public static bool Raycast(Ray ray, float maxDistance) => Cast(ray, maxDistance, out _);

        /// <summary>The nearest box the ray enters within maxDistance; a box holding the origin is passed by.</summary>
        static bool Cast(Ray ray, float maxDistance, out RaycastHit hitInfo)
        {
            hitInfo = default;
            float nearest = float.PositiveInfinity;
            foreach (var collider in Engine.Colliders())
            {
                var (min, max) = collider.Bounds();
                float enter = 0, exit = float.PositiveInfinity;
                int enterAxis = -1;
                for (int i = 0; i < 3 && enter <= exit; i++)
                {
                    float o = ray.origin.Get(i), d = ray.direction.Get(i);
                    if (Math.Abs(d) < 1e-9f)
                    {
                        if (o < min.Get(i) || o > max.Get(i)) exit = -1;
                        continue;
                    }
                    float t1 = (min.Get(i) - o) / d, t2 = (max.Get(i) - o) / d;
                    if (Math.Min(t1, t2) > enter) { enter = Math.Min(t1, t2); enterAxis = i; }
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                if (enterAxis < 0 || enter > exit || enter > maxDistance || enter >= nearest) continue;
                nearest = enter;
                float sign = ray.direction.Get(enterAxis) > 0 ? -1 : 1;
                hitInfo.normal = new Vector3(enterAxis == 0 ? sign : 0, enterAxis == 1 ? sign : 0, enterAxis == 2 ? sign : 0);
            }
            return nearest < float.PositiveInfinity;
        }
    }
}
