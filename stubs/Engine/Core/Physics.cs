// Stand-in for the Unity engine, written for Play2StayRunner: plain physics (axis-aligned collider boxes, raycasts with the rotated face normal, triggers, CharacterController).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum PhysicMaterialCombine { Average, Minimum, Multiply, Maximum }

    public class PhysicMaterial : Object
    {
        public PhysicMaterialCombine bounceCombine { get; set; }
    }

    public class Collider : Component
    {
        private PhysicMaterial sharedMaterial;

        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public PhysicMaterial material { get { return sharedMaterial ?? (sharedMaterial = new PhysicMaterial()); } }

        // Local half extents of the shape (centred on the object) before scaling and rotation.
        internal virtual Vector3 LocalHalf { get { return Vector3.one * 0.5f; } }

        internal bool Usable { get { return enabled && Alive(this) && go.activeInHierarchy; } }

        // World axis-aligned box holding the rotated, scaled shape.
        internal void Bounds(out Vector3 min, out Vector3 max)
        {
            Transform t = transform;
            Quaternion r = t.rotation;
            Vector3 h = Vector3.Scale(LocalHalf, t.lossyScale), c = t.position;
            Vector3 ax = r * new Vector3(h.x, 0, 0), ay = r * new Vector3(0, h.y, 0), az = r * new Vector3(0, 0, h.z);
            Vector3 e = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
            min = c - e;
            max = c + e;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
        internal override Vector3 LocalHalf { get { return size * 0.5f; } }
    }

    /// <summary>
    /// Has no radius: it collides and is hit as the unit box of the base Collider scaled by the
    /// object, where Unity's SphereCollider is a sphere of radius 0.5.
    /// </summary>
    public class SphereCollider : Collider
    {
    }

    public class CapsuleCollider : Collider
    {
        public float height { get; set; } = 2;
        /// <summary>
        /// Unity's capsule has a radius, a direction and rounded ends; here it is an upright box 1
        /// wide and at least 1 tall.
        /// </summary>
        internal override Vector3 LocalHalf { get { return new Vector3(0.5f, Math.Max(height / 2, 0.5f), 0.5f); } }
    }

    public class CharacterController : Collider
    {
        public float height { get; set; } = 2;
        /// <summary>
        /// Kept but never read by Move here, while Unity uses it as a contact margin around the
        /// controller.
        /// </summary>
        public float skinWidth { get; set; } = 0.08f;
        public float stepOffset { get; set; } = 0.3f;
        public Vector3 velocity { get; private set; }
        internal override Vector3 LocalHalf { get { return new Vector3(0.5f, Math.Max(height / 2, 0.5f), 0.5f); } }

        // Moves axis by axis (y, x, z), stopping at solid (non-trigger) colliders of other objects; sideways it steps
        // onto a box whose top is at most stepOffset above its feet (a slope's bounds).
        public void Move(Vector3 motion)
        {
            if (!Usable) return;
            Vector3 start = transform.position;
            // Unlike Unity's swept capsule, which returns CollisionFlags and limits climbing by
            // slopeLimit, this moves the bounds box one axis at a time and returns nothing.
            for (int axis = 1; axis < 4; axis++)
            {
                int a = axis % 3;
                float d = Get(motion, a), lift = 0;
                if (d == 0) continue;
                Bounds(out Vector3 min, out Vector3 max);
                foreach (Collider other in Physics.All())
                {
                    if (other.isTrigger || other is CharacterController || other.go == go) continue;
                    other.Bounds(out Vector3 omin, out Vector3 omax);
                    if (!Overlap(min, max, omin, omax, a)) continue;
                    if (a != 1 && omax.y - min.y <= stepOffset)
                    {
                        if (Get(omin, a) < Get(max, a) + d && Get(omax, a) > Get(min, a) + d) lift = Math.Max(lift, omax.y - min.y);
                        continue;
                    }
                    if (d > 0 && Get(omin, a) >= Get(max, a) - 1e-5f) d = Math.Min(d, Get(omin, a) - Get(max, a));
                    else if (d < 0 && Get(omax, a) <= Get(min, a) + 1e-5f) d = Math.Max(d, Get(omax, a) - Get(min, a));
                }
                Vector3 step = Vector3.zero;
                Set(ref step, a, d);
                step.y += lift;
                transform.position += step;
            }
            velocity = (transform.position - start) / Time.deltaTime;
        }

        private static float Get(Vector3 v, int a) { return a == 0 ? v.x : a == 1 ? v.y : v.z; }
        private static void Set(ref Vector3 v, int a, float f) { if (a == 0) v.x = f; else if (a == 1) v.y = f; else v.z = f; }

        // Overlap on the two axes other than a.
        private static bool Overlap(Vector3 min, Vector3 max, Vector3 omin, Vector3 omax, int a)
        {
            for (int i = 0; i < 3; i++)
                if (i != a && (Get(min, i) >= Get(omax, i) || Get(omin, i) >= Get(max, i))) return false;
            return true;
        }
    }

    // Only marks a body for triggers: nothing is simulated.
    public class Rigidbody : Component
    {
        public bool isKinematic;
        public void AddForce(Vector3 force) { }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider ? collider.transform : null; } }
    }

    public static class Physics
    {
        private const int DefaultRaycastLayers = ~(1 << 2);
        private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static IEnumerable<Collider> All()
        {
            foreach (GameObject go in EngineHost.objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray())
                        if (c is Collider col && col.Usable) yield return col;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(origin, direction, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { return Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers); }

        // Nearest entry of the ray into a collider box within maxDistance; rays starting inside a box do not hit it.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            bool found = false;
            foreach (Collider c in All())
            {
                if ((layerMask & (1 << c.go.layer)) == 0) continue;
                // Every collider is tested as its world axis-aligned bounds, so for rotated boxes,
                // spheres and capsules the hit point and distance can differ from Unity's exact
                // shapes.
                c.Bounds(out Vector3 min, out Vector3 max);
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                int enterAxis = 0;
                bool miss = false;
                for (int a = 0; a < 3 && !miss; a++)
                {
                    float o = a == 0 ? origin.x : a == 1 ? origin.y : origin.z, d = a == 0 ? dir.x : a == 1 ? dir.y : dir.z;
                    float lo = a == 0 ? min.x : a == 1 ? min.y : min.z, hi = a == 0 ? max.x : a == 1 ? max.y : max.z;
                    if (Math.Abs(d) < 1e-8f) { miss = o < lo || o > hi; continue; }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
                    if (t1 > enter) { enter = t1; enterAxis = a; }
                    exit = Math.Min(exit, t2);
                }
                if (miss || enter > exit || enter <= 0 || enter > maxDistance || (found && enter >= hitInfo.distance)) continue;
                Vector3 n = Vector3.zero;
                float sign = (enterAxis == 0 ? dir.x : enterAxis == 1 ? dir.y : dir.z) > 0 ? -1 : 1;
                if (enterAxis == 0) n.x = sign; else if (enterAxis == 1) n.y = sign; else n.z = sign;
                // A rotated box reports its own face that looks most along the entered face of its bounds (a slope).
                Quaternion r = c.transform.rotation;
                foreach (Vector3 axis in new[] { r * Vector3.right, r * Vector3.up, r * Vector3.forward })
                    if (Math.Abs(Vector3.Dot(axis, n)) > 0.5f) n = Vector3.Dot(axis, n) > 0 ? axis : -axis;
                hitInfo = new RaycastHit { point = origin + dir * enter, normal = n, distance = enter, collider = c };
                found = true;
            }
            return found;
        }

        // Pairs of overlapping boxes where one is a trigger and one has a Rigidbody or is a CharacterController.
        internal static void Step()
        {
            List<Collider> all = new List<Collider>(All());
            var box = new (Vector3 min, Vector3 max, bool body)[all.Count];
            for (int i = 0; i < all.Count; i++) { all[i].Bounds(out box[i].min, out box[i].max); box[i].body = HasBody(all[i]); }
            var now = new HashSet<(Collider, Collider)>();
            var order = new List<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    if (!(a.isTrigger || b.isTrigger) || !(box[i].body || box[j].body) || a.go == b.go) continue;
                    Vector3 amin = box[i].min, amax = box[i].max, bmin = box[j].min, bmax = box[j].max;
                    if (amin.x < bmax.x && bmin.x < amax.x && amin.y < bmax.y && bmin.y < amax.y && amin.z < bmax.z && bmin.z < amax.z)
                    {
                        now.Add((a, b));
                        order.Add((a, b));
                    }
                }
            foreach (var p in order) Send(p, touching.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (var p in touching)
                if (!now.Contains(p) && p.Item1.Usable && p.Item2.Usable) Send(p, "OnTriggerExit");
            touching = now;
        }

        internal static void Reset() { touching.Clear(); }

        private static bool HasBody(Collider c)
        {
            if (c is CharacterController) return true;
            for (Transform t = c.transform; t != null; t = t.parentTf) if (t.go.GetComponent<Rigidbody>() != null) return true;
            return false;
        }

        // Sent to every script of both objects, enabled or not, as Unity does.
        private static void Send((Collider, Collider) p, string message)
        {
            foreach (MonoBehaviour mb in p.Item1.go.GetComponents<MonoBehaviour>()) EngineHost.Call(mb, message, p.Item2);
            foreach (MonoBehaviour mb in p.Item2.go.GetComponents<MonoBehaviour>()) EngineHost.Call(mb, message, p.Item1);
        }
    }
}
