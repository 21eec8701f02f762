// Stand-in for Unity's CharacterController and CollisionFlags (UnityEngine): an upright capsule moved by Move, stopped by floors and ceilings.
using System;

namespace UnityEngine
{
    [Flags]
    public enum CollisionFlags
    {
        None = 0,
        Sides = 1,
        Above = 2,
        Below = 4
    }

    public class CharacterController : Collider
    {
        // Tolerance for resting contact, and the rise Move climbs onto while moving down (a stair step).
        private const float Skin = 0.01f;
        private const float StepOffset = 0.3f;

        public float height = 2f;
        public float radius = 0.5f;
        /// <summary>The capsule's centre, as an offset from the transform's position.</summary>
        public Vector3 center = Vector3.zero;
        private CollisionFlags m_Flags;

        /// <summary>What the last Move touched.</summary>
        public CollisionFlags collisionFlags => m_Flags;

        public bool isGrounded => (m_Flags & CollisionFlags.Below) != 0;

        private Vector3 WorldCenter => transform.position + center;

        public override Bounds bounds => new Bounds(WorldCenter, new Vector3(radius * 2f, height, radius * 2f));

        /// <summary>
        /// Moves by motion. Sideways motion is free; moving down stops on the highest solid top under the footprint
        /// (Below), moving up stops under the lowest solid bottom over it (Above). A disabled controller stays put.
        /// </summary>
        public CollisionFlags Move(Vector3 motion)
        {
            if (!IsActive)
            {
                m_Flags = CollisionFlags.None;
                return m_Flags;
            }

            Vector3 start = transform.position;
            Vector3 footprint = start + center + new Vector3(motion.x, 0f, motion.z);
            float oldBottom = start.y + center.y - height * 0.5f;
            float oldTop = oldBottom + height;
            float dy = motion.y;
            CollisionFlags flags = CollisionFlags.None;

            if (dy <= 0f)
            {
                float newBottom = oldBottom + dy;
                float best = float.NegativeInfinity;
                foreach (Collider c in Engine.Live<Collider>())
                {
                    if (!Blocks(c)) continue;
                    Bounds b = c.bounds;
                    float top = b.max.y;
                    if (top >= newBottom - Skin && top <= oldBottom + StepOffset && top > best && Under(b, footprint)) best = top;
                }
                if (best > float.NegativeInfinity)
                {
                    dy = best - oldBottom;
                    flags |= CollisionFlags.Below;
                }
            }
            else
            {
                float newTop = oldTop + dy;
                float lowest = float.PositiveInfinity;
                foreach (Collider c in Engine.Live<Collider>())
                {
                    if (!Blocks(c)) continue;
                    Bounds b = c.bounds;
                    float bottom = b.min.y;
                    if (bottom >= oldTop - Skin && bottom <= newTop && bottom < lowest && Under(b, footprint)) lowest = bottom;
                }
                if (lowest < float.PositiveInfinity)
                {
                    dy = Math.Max(0f, lowest - oldTop);
                    flags |= CollisionFlags.Above;
                }
            }

            transform.position = new Vector3(start.x + motion.x, start.y + dy, start.z + motion.z);
            m_Flags = flags;
            return flags;
        }

        // A solid, enabled collider outside this controller's own hierarchy.
        private bool Blocks(Collider c)
        {
            if (!c.enabled || c.isTrigger || c == this) return false;
            for (Transform t = c.transform; t != null; t = t.parent)
            {
                if (t == transform) return false;
            }
            return true;
        }

        // Whether the box's horizontal extent overlaps the footprint circle.
        private bool Under(Bounds b, Vector3 footprint)
        {
            Vector3 lo = b.min, hi = b.max;
            float dx = footprint.x - Math.Max(lo.x, Math.Min(footprint.x, hi.x));
            float dz = footprint.z - Math.Max(lo.z, Math.Min(footprint.z, hi.z));
            return dx * dx + dz * dz < radius * radius;
        }

        /// <summary>The capsule: a vertical segment of half length height/2 - radius, swept by radius.</summary>
        internal override bool Intersect(Vector3 origin, Vector3 direction, out float enter, out float exit, out Vector3 normal)
        {
            Vector3 c = WorldCenter;
            float half = Math.Max(0f, height * 0.5f - radius);
            float y0 = c.y - half, y1 = c.y + half;
            enter = float.PositiveInfinity;
            exit = float.NegativeInfinity;
            normal = Vector3.zero;

            // The capsule is convex and the union of a cylinder and two end spheres, so the line's part inside it runs
            // from the earliest entry to the latest exit among the parts.
            float e, x;
            if (IntersectSphere(new Vector3(c.x, y0, c.z), radius, origin, direction, out e, out x)) Widen(e, x, ref enter, ref exit);
            if (IntersectSphere(new Vector3(c.x, y1, c.z), radius, origin, direction, out e, out x)) Widen(e, x, ref enter, ref exit);
            if (IntersectCylinder(c, y0, y1, origin, direction, out e, out x)) Widen(e, x, ref enter, ref exit);
            if (enter > exit) return false;

            Vector3 point = origin + direction * enter;
            Vector3 axisPoint = new Vector3(c.x, Math.Max(y0, Math.Min(y1, point.y)), c.z);
            normal = (point - axisPoint).normalized;
            return true;
        }

        private static void Widen(float e, float x, ref float enter, ref float exit)
        {
            if (e < enter) enter = e;
            if (x > exit) exit = x;
        }

        private bool IntersectCylinder(Vector3 c, float y0, float y1, Vector3 origin, Vector3 direction, out float enter, out float exit)
        {
            enter = float.NegativeInfinity;
            exit = float.PositiveInfinity;
            float ox = origin.x - c.x, oz = origin.z - c.z;
            float a = direction.x * direction.x + direction.z * direction.z;
            float r2 = radius * radius;
            if (a < 1e-12f)
            {
                if (ox * ox + oz * oz > r2) return false;
            }
            else
            {
                float b = ox * direction.x + oz * direction.z;
                float disc = b * b - a * (ox * ox + oz * oz - r2);
                if (disc < 0f) return false;
                float s = (float)Math.Sqrt(disc);
                enter = (-b - s) / a;
                exit = (-b + s) / a;
            }
            if (Math.Abs(direction.y) < 1e-9f)
            {
                return origin.y >= y0 && origin.y <= y1;
            }
            float t0 = (y0 - origin.y) / direction.y, t1 = (y1 - origin.y) / direction.y;
            enter = Math.Max(enter, Math.Min(t0, t1));
            exit = Math.Min(exit, Math.Max(t0, t1));
            return enter <= exit;
        }
    }
}
