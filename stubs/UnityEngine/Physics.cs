// Stand-in for the Unity engine's physics as the scripts use it: box and capsule colliders in their
// own local frame, raycasts that hit the nearest enabled collider of an active object, trigger
// enters when the host moves an object into a collider, collision-stay for rigidbodies that touch
// another collider, and rigidbody velocity and forces.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody
        {
            get { for (var t = transform; t != null; t = t.parent) { var r = t.GetComponent<Rigidbody>(); if (r) return r; } return null; }
        }
        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
        internal virtual Vector3 LocalSize { get { return Vector3.one; } }
        internal bool Live { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }

        internal void WorldBounds(out Vector3 min, out Vector3 max)
        {
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue); max = -min;
            var h = LocalSize / 2;
            for (int i = 0; i < 8; i++)
            {
                var p = transform.TransformPoint(LocalCenter + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z));
                for (int k = 0; k < 3; k++) { min[k] = Math.Min(min[k], p[k]); max[k] = Math.Max(max[k], p[k]); }
            }
        }
        /// <summary>
        /// Compares the world-axis-aligned boxes around both colliders, so a rotated box or a
        /// capsule counts as touching wherever those enclosing boxes meet; Unity tests the exact
        /// shapes.
        /// </summary>
        internal bool Overlaps(Collider other)
        {
            WorldBounds(out var a0, out var a1); other.WorldBounds(out var b0, out var b1);
            for (int k = 0; k < 3; k++) if (a1[k] < b0[k] || b1[k] < a0[k]) return false;
            return true;
        }
        /// <summary>Distance along the ray to this collider's box, or -1.</summary>
        internal float Intersect(Ray ray)
        {
            var s = transform.lossyScale;
            if (s.x == 0 || s.y == 0 || s.z == 0) return -1;
            var lo = transform.InverseTransformPoint(ray.origin);
            var ld = transform.InverseTransformPoint(ray.origin + ray.direction) - lo;
            Vector3 min = LocalCenter - LocalSize / 2, max = LocalCenter + LocalSize / 2;
            bool inside = true;
            for (int k = 0; k < 3; k++) if (lo[k] < min[k] || lo[k] > max[k]) inside = false;
            if (inside) return -1;
            float t0 = 0, t1 = float.MaxValue;
            for (int k = 0; k < 3; k++)
            {
                if (Math.Abs(ld[k]) < 1e-9f) { if (lo[k] < min[k] - 1e-5f || lo[k] > max[k] + 1e-5f) return -1; continue; }
                float a = (min[k] - lo[k]) / ld[k], b = (max[k] - lo[k]) / ld[k];
                if (a > b) { var x = a; a = b; b = x; }
                t0 = Math.Max(t0, a); t1 = Math.Min(t1, b);
                if (t0 > t1) return -1;
            }
            return t0;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalSize { get { return size; } }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2;
        internal override Vector3 LocalCenter { get { return center; } }
        /// <summary>
        /// A capsule is treated as a box of width and depth radius*2 and the given height, always
        /// along local y; Unity rounds the ends and honours the capsule's direction axis.
        /// </summary>
        internal override Vector3 LocalSize { get { return new Vector3(radius * 2, height, radius * 2); } }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public float mass { get; set; } = 1;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public bool freezeRotation { get; set; }
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            float dt = Time.deltaTime;
            switch (mode)
            {
                case ForceMode.Force: velocity += force * (dt / mass); break;
                case ForceMode.Acceleration: velocity += force * dt; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { var r = collider.attachedRigidbody; return r ? r.transform : collider.transform; } }
        public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
    }

    public class Collision
    {
        public Rigidbody rigidbody { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform { get { return rigidbody ? rigidbody.transform : collider.transform; } }
        public GameObject gameObject { get { return transform.gameObject; } }
    }

    public static class Physics
    {
        internal static IEnumerable<Collider> All()
        {
            foreach (var go in Engine.objects)
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (var c in go.components) if (c is Collider col && col.Live) yield return col;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit) { return Raycast(new Ray(origin, direction), out hit); }
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            float best = float.MaxValue;
            foreach (var c in All().ToList())
            {
                float d = c.Intersect(ray);
                if (d >= 0 && d < best) { best = d; hit = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) }; }
            }
            return best < float.MaxValue;
        }

        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        /// <summary>Moves a root object to a position, sending OnTriggerEnter to both sides of every
        /// collider pair that starts to overlap there.</summary>
        public static void Sweep(GameObject mover, Vector3 target)
        {
            mover.transform.position = target;
            var mine = mover.GetComponentsInChildren<Collider>().Where(c => c.Live).ToList();
            var others = All().Where(c => !c.transform.IsChildOf(mover.transform)).ToList();
            foreach (var a in mine)
                foreach (var b in others)
                {
                    if (!a.Live || !b.Live) continue;
                    bool now = a.Overlaps(b);
                    if (now && touching.Add((a, b)))
                    {
                        Send(a.gameObject, "OnTriggerEnter", b);
                        if (a.gameObject != mover) Send(mover, "OnTriggerEnter", b);
                        Send(b.gameObject, "OnTriggerEnter", a);
                    }
                    else if (!now) touching.Remove((a, b));
                }
        }
        static void Send(GameObject go, string method, object arg)
        {
            foreach (var c in go.components.ToArray()) if (c is MonoBehaviour m && m.isActiveAndEnabled) Engine.Call(c, method, arg);
        }

        internal static void Step(float dt)
        {
            var bodies = new List<Rigidbody>();
            foreach (var go in Engine.objects)
                if (!go.destroyed && go.activeInHierarchy) bodies.AddRange(go.components.OfType<Rigidbody>());
            foreach (var rb in bodies)
            {
                if (rb.isKinematic) continue;
                var own = rb.GetComponentsInChildren<Collider>().Where(c => c.Live && !c.isTrigger).ToList();
                if (own.Count > 0)
                    foreach (var other in All().Where(c => !c.isTrigger && !c.transform.IsChildOf(rb.transform)).ToList())
                        if (own.Any(o => o.Overlaps(other)))
                            Send(other.gameObject, "OnCollisionStay", new Collision { rigidbody = rb, collider = own[0] });
                if (rb.useGravity) rb.velocity += new Vector3(0, -9.81f, 0) * dt;
                // Bodies move by velocity with no collision response, so they fall through or pass
                // into colliders; Unity pushes overlapping bodies apart.
                if (rb.velocity != Vector3.zero) rb.transform.position += rb.velocity * dt;
            }
        }
    }
}
