// Stands in for the Unity engine: plain rigid bodies and axis-aligned box colliders.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        internal Vector3 force, deltaVelocity;

        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
        public void AddForce(Vector3 force, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: this.force += force / mass; break;
                case ForceMode.Acceleration: this.force += force; break;
                case ForceMode.Impulse: deltaVelocity += force / mass; break;
                default: deltaVelocity += force; break;
            }
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody>() is Rigidbody rb) return rb;
                return null;
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        /// <summary>
        /// Boxes are axis-aligned here, so rotation is ignored and only lossy scale sizes the box,
        /// while Unity's BoxCollider turns with its transform.
        /// </summary>
        internal (Vector3 min, Vector3 max) Bounds()
        {
            Vector3 s = transform.lossyScale, c = transform.TransformPoint(center);
            Vector3 half = new Vector3(System.Math.Abs(size.x * s.x), System.Math.Abs(size.y * s.y), System.Math.Abs(size.z * s.z)) / 2f;
            return (c - half, c + half);
        }
    }

    /// <summary>
    /// This stub class has no members and takes no part in the simulation, while Unity's
    /// BoxCollider2D is a working 2D collider.
    /// </summary>
    public class BoxCollider2D : Behaviour { }

    public struct ContactPoint
    {
        public Collider thisCollider { get; internal set; }
        public Collider otherCollider { get; internal set; }
    }

    public class Collision
    {
        public ContactPoint[] contacts { get; internal set; }
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.attachedRigidbody != null ? collider.attachedRigidbody.transform : collider.transform;
        public Rigidbody rigidbody => collider.attachedRigidbody;
    }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
        private static HashSet<(Collider, Collider)> triggers = new HashSet<(Collider, Collider)>(), collisions = new HashSet<(Collider, Collider)>();

        internal static void Reset()
        {
            triggers.Clear();
            collisions.Clear();
        }

        internal static void Simulate(float dt)
        {
            foreach (Rigidbody rb in World.objects.ToList().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Rigidbody>()))
            {
                if (!rb.isKinematic)
                {
                    rb.velocity += (rb.force + (rb.useGravity ? gravity : Vector3.zero)) * dt + rb.deltaVelocity;
                    rb.transform.position += rb.velocity * dt;
                    if (rb.angularVelocity.magnitude > 0)
                        rb.transform.rotation = Quaternion.AngleAxis(rb.angularVelocity.magnitude * dt * Mathf.Rad2Deg, rb.angularVelocity) * rb.transform.rotation;
                }
                rb.force = rb.deltaVelocity = Vector3.zero;
            }

            // Each box's body is looked up once per step, not once per pair; bounds are read per pair,
            // since a push-out moves a body.
            var boxes = World.objects.ToList().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<BoxCollider>()).Where(b => b.enabled)
                .Select(b => (box: b, body: b.attachedRigidbody)).ToList();
            var nowTriggers = new HashSet<(Collider, Collider)>();
            var nowCollisions = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    var (a, ra) = boxes[i];
                    var (b, rb) = boxes[j];
                    if (ra == null && rb == null || ra != null && ra == rb) continue;
                    var (amin, amax) = a.Bounds();
                    var (bmin, bmax) = b.Bounds();
                    Vector3 overlap = new Vector3(
                        System.Math.Min(amax.x, bmax.x) - System.Math.Max(amin.x, bmin.x),
                        System.Math.Min(amax.y, bmax.y) - System.Math.Max(amin.y, bmin.y),
                        System.Math.Min(amax.z, bmax.z) - System.Math.Max(amin.z, bmin.z));
                    if (overlap.x <= 0 || overlap.y <= 0 || overlap.z <= 0) continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        nowTriggers.Add((a, b));
                        continue;
                    }
                    nowCollisions.Add((a, b));
                    // Only a non-kinematic body meeting a collider with no body is pushed apart
                    // here, while Unity also separates two overlapping bodies, which here get
                    // collision messages but no response.
                    if (rb == null && ra != null && !ra.isKinematic) PushOut(ra, overlap, (amin + amax) / 2f - (bmin + bmax) / 2f);
                    else if (ra == null && rb != null && !rb.isKinematic) PushOut(rb, overlap, (bmin + bmax) / 2f - (amin + amax) / 2f);
                }

            Dispatch(nowTriggers, ref triggers, "OnTrigger", false);
            Dispatch(nowCollisions, ref collisions, "OnCollision", true);
        }

        // Moves the body out along the axis of least overlap and drops its velocity into the other collider.
        private static void PushOut(Rigidbody body, Vector3 overlap, Vector3 away)
        {
            Vector3 v = body.velocity, shift;
            if (overlap.x <= overlap.y && overlap.x <= overlap.z)
            {
                shift = new Vector3(away.x >= 0 ? overlap.x : -overlap.x, 0, 0);
                if (v.x * shift.x < 0) v.x = 0;
            }
            else if (overlap.y <= overlap.z)
            {
                shift = new Vector3(0, away.y >= 0 ? overlap.y : -overlap.y, 0);
                if (v.y * shift.y < 0) v.y = 0;
            }
            else
            {
                shift = new Vector3(0, 0, away.z >= 0 ? overlap.z : -overlap.z);
                if (v.z * shift.z < 0) v.z = 0;
            }
            body.velocity = v;
            body.transform.position += shift;
        }

        private static void Dispatch(HashSet<(Collider, Collider)> now, ref HashSet<(Collider, Collider)> before, string prefix, bool collision)
        {
            foreach (var pair in now) Notify(pair, prefix + (before.Contains(pair) ? "Stay" : "Enter"), collision);
            foreach (var pair in before)
                if (!now.Contains(pair) && Object.Alive(pair.Item1) && Object.Alive(pair.Item2) && pair.Item1.gameObject.activeInHierarchy && pair.Item2.gameObject.activeInHierarchy)
                    Notify(pair, prefix + "Exit", collision);
            before = now;
        }

        private static void Notify((Collider, Collider) pair, string message, bool collision)
        {
            Deliver(pair.Item1, pair.Item2, message, collision);
            Deliver(pair.Item2, pair.Item1, message, collision);
        }

        private static void Deliver(Collider self, Collider other, string message, bool collision)
        {
            object arg = collision
                ? new Collision { collider = other, contacts = new[] { new ContactPoint { thisCollider = self, otherCollider = other } } }
                : (object)other;
            var receivers = new List<GameObject> { self.gameObject };
            Rigidbody body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) receivers.Add(body.gameObject);
            foreach (GameObject go in receivers)
                foreach (Component c in go.components.ToList())
                    if (c is Behaviour b && b.awoken && !b.destroyed) World.Send(c, message, new[] { arg }, false);
        }
    }
}
