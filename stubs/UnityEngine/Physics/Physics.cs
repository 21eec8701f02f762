// Stand-in for Unity's Physics and RaycastHit (UnityEngine): ray casts and the per-frame step (bodies, joints, contacts, triggers).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit
    {
        internal Collider m_Collider;
        internal Vector3 m_Point;
        internal Vector3 m_Normal;
        internal float m_Distance;

        public Collider collider => m_Collider;
        public Vector3 point => m_Point;
        public Vector3 normal => m_Normal;
        public float distance => m_Distance;
        public Rigidbody rigidbody => m_Collider == null ? null : m_Collider.attachedRigidbody;

        /// <summary>The rigidbody's transform when the collider has one in its parents, else the collider's.</summary>
        public Transform transform
        {
            get
            {
                if (m_Collider == null) return null;
                Rigidbody body = m_Collider.attachedRigidbody;
                return body != null ? body.transform : m_Collider.transform;
            }
        }
    }

    public static class Physics
    {
        // Tolerances: a ray starting this far inside a shape counts as inside; a body this far into another still touches.
        private const float RayEpsilon = 1e-4f;
        private const float TouchDepth = 1e-3f;

        private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        private static HashSet<(Collider, Collider)> overlapping = new HashSet<(Collider, Collider)>();

        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
            => Raycast(origin, direction, out RaycastHit hit, maxDistance, layerMask);

        /// <summary>
        /// The nearest hit along the ray on enabled colliders whose layer is in the mask. A collider the ray starts
        /// inside is not hit; UseGlobal hits triggers as Collide does.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = default;
            Vector3 dir = direction.normalized;
            if (dir.sqrMagnitude == 0f) return false;

            bool found = false;
            float best = float.PositiveInfinity;
            foreach (Collider c in Engine.Live<Collider>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore) continue;
                if (!c.Intersect(origin, dir, out float enter, out float exit, out Vector3 normal)) continue;
                if (exit <= RayEpsilon || enter < -RayEpsilon) continue;
                float distance = Math.Max(enter, 0f);
                if (distance > maxDistance || distance >= best) continue;
                best = distance;
                found = true;
                hitInfo.m_Collider = c;
                hitInfo.m_Point = origin + dir * distance;
                hitInfo.m_Normal = normal;
                hitInfo.m_Distance = distance;
            }
            return found;
        }

        /// <summary>Forgets which colliders touched or overlapped (the scene unload).</summary>
        internal static void Reset()
        {
            touching.Clear();
            overlapping.Clear();
        }

        /// <summary>One physics step: joints carry their bodies, free bodies fall and stop on contact, triggers report entries.</summary>
        internal static void Step(float deltaTime)
        {
            if (deltaTime <= 0f) return;
            List<Collider> active = new List<Collider>();
            foreach (Collider c in Engine.Live<Collider>())
            {
                if (c.enabled) active.Add(c);
            }

            HashSet<Rigidbody> carried = CarryJoints();
            HashSet<(Collider, Collider)> touchingNow = new HashSet<(Collider, Collider)>();
            foreach (Rigidbody body in Engine.Live<Rigidbody>())
            {
                if (body.isKinematic)
                {
                    body.pendingAcceleration = body.pendingVelocityChange = Vector3.zero;
                    continue;
                }
                if (carried.Contains(body)) continue;

                Vector3 velocity = body.linearVelocity + body.pendingVelocityChange + body.pendingAcceleration * deltaTime;
                body.pendingAcceleration = body.pendingVelocityChange = Vector3.zero;
                if (body.useGravity) velocity += gravity * deltaTime;
                body.linearVelocity = velocity;

                Vector3 motion = velocity * deltaTime;
                if (motion.sqrMagnitude == 0f) continue;
                Vector3 start = body.position;
                body.position = start + motion;
                Collide(body, motion, active, touchingNow);
            }
            touching = touchingNow;

            Triggers(active);
        }

        // ---- joints ---------------------------------------------------------------------------

        private static HashSet<Rigidbody> CarryJoints()
        {
            HashSet<Rigidbody> carried = new HashSet<Rigidbody>();
            foreach (Joint joint in Engine.Live<Joint>())
            {
                Rigidbody body = joint.connectedBody;
                if (Object.IsNull(body)) continue;
                if (!ReferenceEquals(joint.heldBody, body)) joint.Hold();
                Transform anchor = joint.transform;
                body.transform.SetPositionAndRotation(anchor.TransformPoint(joint.heldOffset), anchor.rotation * joint.heldRotation);
                carried.Add(body);
            }
            return carried;
        }

        // ---- contacts -------------------------------------------------------------------------

        private struct Hit
        {
            public Collider own, other;
            public float time;      // fraction of the motion at first touch; -1 for a body that started inside
            public int axis;
            public float sign;      // the normal's sign along axis: away from the other collider
            public float push;      // for a body that started inside: the way out along axis
        }

        /// <summary>Stops a body that moved into a solid collider: back to touching, OnCollisionEnter on new contacts, velocity zero.</summary>
        private static void Collide(Rigidbody body, Vector3 motion, List<Collider> active, HashSet<(Collider, Collider)> touchingNow)
        {
            List<Collider> own = new List<Collider>();
            List<Collider> others = new List<Collider>();
            foreach (Collider c in active)
            {
                if (c.isTrigger) continue;
                if (c.attachedRigidbody == body) own.Add(c);
                else others.Add(c);
            }

            List<Hit> hits = new List<Hit>();
            foreach (Collider a in own)
            {
                // Contacts use each collider's world axis-aligned box, so a sphere or a rotated
                // box collides as the box around it, unlike Unity, which collides the actual
                // shapes.
                Bounds moved = a.bounds;
                Bounds before = new Bounds(moved.center - motion, moved.size);
                foreach (Collider o in others)
                {
                    if (Sweep(before, moved, motion, o.bounds, out Hit hit))
                    {
                        hit.own = a;
                        hit.other = o;
                        hits.Add(hit);
                    }
                }
            }
            if (hits.Count == 0) return;

            Hit first = hits[0];
            foreach (Hit h in hits)
            {
                if (h.time < first.time) first = h;
            }

            Vector3 start = body.position - motion;
            if (first.time < 0f)
            {
                body.position += Collider.Axis(first.axis, first.push);
            }
            else
            {
                body.position = start + motion * first.time;
                // Snap the touching faces together along the contact axis.
                Bounds a = first.own.bounds, o = first.other.bounds;
                float gap = first.sign > 0f ? Collider.Get(o.max, first.axis) - Collider.Get(a.min, first.axis)
                    : Collider.Get(o.min, first.axis) - Collider.Get(a.max, first.axis);
                body.position += Collider.Axis(first.axis, gap);
            }

            List<Hit> contacts = new List<Hit>();
            foreach (Hit h in hits)
            {
                if (first.time < 0f ? ReferenceEquals(h.own, first.own) && ReferenceEquals(h.other, first.other) : h.time >= 0f && h.time - first.time < 1e-4f)
                {
                    contacts.Add(h);
                }
            }

            Vector3 velocity = body.linearVelocity;
            foreach (Hit h in contacts)
            {
                (Collider, Collider) pair = (h.own, h.other);
                touchingNow.Add(pair);
                // Only OnCollisionEnter is sent. Unlike Unity, which sends OnCollisionStay while a
                // contact lasts and OnCollisionExit when it ends, this stub sends neither.
                if (touching.Contains(pair)) continue;

                ContactPoint[] points = ContactPoints(h.own.bounds, h.other.bounds, h.axis, h.sign);
                ContactPoint[] flipped = new ContactPoint[points.Length];
                for (int i = 0; i < points.Length; i++)
                {
                    flipped[i].m_Point = points[i].m_Point;
                    flipped[i].m_Normal = -points[i].m_Normal;
                }

                Collision mine = new Collision { m_Collider = h.other, m_Contacts = points };
                Collision theirs = new Collision { m_Collider = h.own, m_Contacts = flipped };
                Send(body.gameObject, "OnCollisionEnter", mine);
                Send(h.other.gameObject, "OnCollisionEnter", theirs);
            }
            // Any contact zeroes the moving body's whole linear and angular velocity and leaves
            // the other collider's body where it is. Unity instead resolves contacts with bounce,
            // friction and momentum exchange between bodies.
            body.linearVelocity = Vector3.zero;
            body.angularVelocity = Vector3.zero;
        }

        /// <summary>Swept box test: when the moving box first touches the other with overlap, or how it gets out if it started inside.</summary>
        private static bool Sweep(Bounds before, Bounds moved, Vector3 motion, Bounds other, out Hit hit)
        {
            hit = default;
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                float aMin = Collider.Get(before.min, i), aMax = Collider.Get(before.max, i);
                float bMin = Collider.Get(other.min, i), bMax = Collider.Get(other.max, i);
                float d = Collider.Get(motion, i);
                if (Math.Abs(d) < 1e-9f)
                {
                    // Not moving on this axis: it must overlap on it (side by side is no contact).
                    if (aMax <= bMin + TouchDepth || aMin >= bMax - TouchDepth) return false;
                    continue;
                }
                float t1 = d > 0f ? (bMin - aMax) / d : (bMax - aMin) / d;
                float t2 = d > 0f ? (bMax - aMin) / d : (bMin - aMax) / d;
                if (t1 > enter)
                {
                    enter = t1;
                    axis = i;
                }
                if (t2 < exit) exit = t2;
            }
            if (axis < 0 || enter >= exit || enter >= 1f || exit <= 1e-6f) return false;

            hit.axis = axis;
            float along = Collider.Get(motion, axis);
            hit.sign = along > 0f ? -1f : 1f;
            if (enter >= 0f || -enter * Math.Abs(along) <= TouchDepth)
            {
                hit.time = Math.Max(enter, 0f);
                return true;
            }

            // Started inside: out along the axis of least overlap, from where it moved to.
            float bestDepth = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float up = Collider.Get(other.max, i) - Collider.Get(moved.min, i);
                float down = Collider.Get(moved.max, i) - Collider.Get(other.min, i);
                if (up < bestDepth)
                {
                    bestDepth = up;
                    hit.axis = i;
                    hit.push = up;
                }
                if (down < bestDepth)
                {
                    bestDepth = down;
                    hit.axis = i;
                    hit.push = -down;
                }
            }
            hit.sign = hit.push >= 0f ? 1f : -1f;
            hit.time = -1f;
            return true;
        }

        /// <summary>The corners of the touching area: the overlap of both boxes across the contact axis, on the other's face.</summary>
        private static ContactPoint[] ContactPoints(Bounds own, Bounds other, int axis, float sign)
        {
            int u = (axis + 1) % 3, v = (axis + 2) % 3;
            float face = sign > 0f ? Collider.Get(other.max, axis) : Collider.Get(other.min, axis);
            float uMin = Math.Max(Collider.Get(own.min, u), Collider.Get(other.min, u));
            float uMax = Math.Min(Collider.Get(own.max, u), Collider.Get(other.max, u));
            float vMin = Math.Max(Collider.Get(own.min, v), Collider.Get(other.min, v));
            float vMax = Math.Min(Collider.Get(own.max, v), Collider.Get(other.max, v));
            if (uMax < uMin) uMin = uMax = (uMin + uMax) * 0.5f;
            if (vMax < vMin) vMin = vMax = (vMin + vMax) * 0.5f;

            Vector3 normal = Collider.Axis(axis, sign);
            List<ContactPoint> points = new List<ContactPoint>();
            foreach (float pu in new[] { uMin, uMax })
            {
                foreach (float pv in new[] { vMin, vMax })
                {
                    Vector3 p = Collider.Axis(axis, face) + Collider.Axis(u, pu) + Collider.Axis(v, pv);
                    if (!points.Exists(q => (q.m_Point - p).sqrMagnitude < 1e-10f)) points.Add(new ContactPoint { m_Point = p, m_Normal = normal });
                }
            }
            return points.ToArray();
        }

        // ---- triggers -------------------------------------------------------------------------

        /// <summary>OnTriggerEnter, both ways, for each trigger and controller or body collider that began to overlap it.</summary>
        private static void Triggers(List<Collider> active)
        {
            List<Collider> movers = new List<Collider>();
            foreach (Collider c in active)
            {
                if (c is CharacterController || c.attachedRigidbody != null) movers.Add(c);
            }

            HashSet<(Collider, Collider)> overlappingNow = new HashSet<(Collider, Collider)>();
            List<(Collider trigger, Collider other)> entered = new List<(Collider, Collider)>();
            foreach (Collider trigger in active)
            {
                if (!trigger.isTrigger) continue;
                Rigidbody triggerBody = trigger.attachedRigidbody;
                foreach (Collider mover in movers)
                {
                    if (mover == trigger || mover.gameObject == trigger.gameObject) continue;
                    if (triggerBody != null && mover.attachedRigidbody == triggerBody) continue;
                    if (mover.isTrigger && overlappingNow.Contains((mover, trigger))) continue;
                    if (!Overlaps(trigger, mover)) continue;
                    overlappingNow.Add((trigger, mover));
                    if (!overlapping.Contains((trigger, mover))) entered.Add((trigger, mover));
                }
            }
            overlapping = overlappingNow;

            // Only OnTriggerEnter is sent. Unlike Unity, this stub never sends OnTriggerStay or
            // OnTriggerExit.
            foreach (var pair in entered)
            {
                Send(pair.trigger.gameObject, "OnTriggerEnter", pair.other);
                Send(pair.other.gameObject, "OnTriggerEnter", pair.trigger);
            }
        }

        // Boxes by their world boxes; a sphere against the other's box exactly.
        private static bool Overlaps(Collider a, Collider b)
        {
            if (a is SphereCollider sa) return SphereTouches(sa, b);
            if (b is SphereCollider sb) return SphereTouches(sb, a);
            return a.bounds.Intersects(b.bounds);
        }

        private static bool SphereTouches(SphereCollider sphere, Collider other)
        {
            Vector3 c = sphere.WorldCenter;
            float r = sphere.WorldRadius;
            if (other is SphereCollider s)
            {
                float sum = r + s.WorldRadius;
                return (s.WorldCenter - c).sqrMagnitude <= sum * sum;
            }
            Bounds b = other.bounds;
            Vector3 lo = b.min, hi = b.max;
            Vector3 closest = new Vector3(Math.Max(lo.x, Math.Min(c.x, hi.x)), Math.Max(lo.y, Math.Min(c.y, hi.y)), Math.Max(lo.z, Math.Min(c.z, hi.z)));
            return (closest - c).sqrMagnitude <= r * r;
        }

        /// <summary>Sends a message to every component of an active object, disabled scripts too, as Unity does for contacts.</summary>
        private static void Send(GameObject go, string message, object argument)
        {
            if (Object.IsNull(go) || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
            {
                if (!c.destroyed) Engine.SendMessage(c, message, argument);
            }
        }
    }
}
