// Stand-in for Unity's Collider, BoxCollider and SphereCollider (UnityEngine): world shapes for rays, moves and the physics step.
using System;

namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        UseGlobal,
        Ignore,
        Collide
    }

    /// <summary>A shape on an object. Abstract, so a [RequireComponent(typeof(Collider))] adds nothing by itself.</summary>
    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        /// <summary>The world axis-aligned box around the shape.</summary>
        public abstract Bounds bounds { get; }

        /// <summary>The nearest Rigidbody on this object or its parents, or null.</summary>
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        /// <summary>Whether the physics sees it: on an active object, not destroyed, and enabled.</summary>
        internal bool IsActive => IsOn && enabled;

        /// <summary>The part of the line origin + t * direction inside the shape, and the outward normal where it enters.</summary>
        internal abstract bool Intersect(Vector3 origin, Vector3 direction, out float enter, out float exit, out Vector3 normal);

        // ---- shared geometry ----------------------------------------------------------------

        internal static float Get(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;

        internal static Vector3 Axis(int axis, float sign) =>
            axis == 0 ? new Vector3(sign, 0f, 0f) : axis == 1 ? new Vector3(0f, sign, 0f) : new Vector3(0f, 0f, sign);

        internal static Vector3 LossyScale(Transform t)
        {
            Vector3 scale = Vector3.one;
            for (; t != null; t = t.parent) scale = Vector3.Scale(scale, t.localScale);
            return scale;
        }

        /// <summary>Slab test of a line against an axis-aligned box.</summary>
        internal static bool IntersectBox(Bounds box, Vector3 origin, Vector3 direction, out float enter, out float exit, out Vector3 normal)
        {
            enter = float.NegativeInfinity;
            exit = float.PositiveInfinity;
            normal = Vector3.zero;
            int enterAxis = -1;
            Vector3 lo = box.min, hi = box.max;
            for (int i = 0; i < 3; i++)
            {
                float o = Get(origin, i), d = Get(direction, i);
                if (Math.Abs(d) < 1e-9f)
                {
                    if (o < Get(lo, i) || o > Get(hi, i)) return false;
                    continue;
                }
                float t1 = (Get(lo, i) - o) / d, t2 = (Get(hi, i) - o) / d;
                if (t1 > t2)
                {
                    float swap = t1;
                    t1 = t2;
                    t2 = swap;
                }
                if (t1 > enter)
                {
                    enter = t1;
                    enterAxis = i;
                }
                if (t2 < exit) exit = t2;
                if (enter > exit) return false;
            }
            if (enterAxis < 0) return false;
            normal = Axis(enterAxis, Get(direction, enterAxis) > 0f ? -1f : 1f);
            return true;
        }

        /// <summary>A line against a sphere; the line's direction is of unit length.</summary>
        internal static bool IntersectSphere(Vector3 center, float radius, Vector3 origin, Vector3 direction, out float enter, out float exit)
        {
            Vector3 oc = origin - center;
            float b = Vector3.Dot(oc, direction);
            float c = Vector3.Dot(oc, oc) - radius * radius;
            float disc = b * b - c;
            enter = exit = 0f;
            if (disc < 0f) return false;
            float s = (float)Math.Sqrt(disc);
            enter = -b - s;
            exit = -b + s;
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        /// <summary>Local centre of the box.</summary>
        public Vector3 center = Vector3.zero;
        /// <summary>Local size, scaled by the transform.</summary>
        public Vector3 size = Vector3.one;

        /// <summary>The world box around the eight transformed corners (a rotated box becomes its enclosing box).</summary>
        public override Bounds bounds
        {
            get
            {
                Vector3 half = size * 0.5f;
                Bounds b = new Bounds(transform.TransformPoint(center - half), Vector3.zero);
                for (int i = 1; i < 8; i++)
                {
                    Vector3 corner = new Vector3((i & 1) != 0 ? half.x : -half.x, (i & 2) != 0 ? half.y : -half.y, (i & 4) != 0 ? half.z : -half.z);
                    b.Encapsulate(transform.TransformPoint(center + corner));
                }
                return b;
            }
        }

        internal override bool Intersect(Vector3 origin, Vector3 direction, out float enter, out float exit, out Vector3 normal)
            => IntersectBox(bounds, origin, direction, out enter, out exit, out normal);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal Vector3 WorldCenter => transform.TransformPoint(center);

        /// <summary>The radius scaled by the largest axis of the world scale.</summary>
        internal float WorldRadius
        {
            get
            {
                Vector3 s = LossyScale(transform);
                return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            }
        }

        public override Bounds bounds
        {
            get
            {
                float r = WorldRadius;
                return new Bounds(WorldCenter, new Vector3(r, r, r) * 2f);
            }
        }

        internal override bool Intersect(Vector3 origin, Vector3 direction, out float enter, out float exit, out Vector3 normal)
        {
            Vector3 c = WorldCenter;
            float r = WorldRadius;
            normal = Vector3.zero;
            if (!IntersectSphere(c, r, origin, direction, out enter, out exit)) return false;
            normal = (origin + direction * enter - c).normalized;
            return true;
        }
    }
}
