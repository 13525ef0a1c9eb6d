// Stand-in for Unity's physics: no gravity and no collision response. A non-kinematic Rigidbody moves
// by its velocity each step; colliders have world bounds, and each step the pairs whose bounds overlap
// (one of them with a Rigidbody) get trigger or collision messages; Raycast hits the nearest bounds.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only two of Unity's four modes exist here; Acceleration and VelocityChange are missing.
    /// </summary>
    public enum ForceMode { Force, Impulse }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }

        public static implicit operator LayerMask(int value)
        {
            LayerMask m = new LayerMask();
            m.value = value;
            return m;
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 GetPoint(float distance)
        {
            return origin + direction * distance;
        }
    }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            extents = size * 0.5f;
        }

        public Vector3 min
        {
            get { return center - extents; }
        }

        public Vector3 max
        {
            get { return center + extents; }
        }

        public bool Intersects(Bounds b)
        {
            return min.x <= b.max.x && max.x >= b.min.x && min.y <= b.max.y && max.y >= b.min.y && min.z <= b.max.z && max.z >= b.min.z;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public Collider collider;
    }

    public struct ContactPoint
    {
        public Vector3 point;
        public Collider otherCollider;
    }

    public class Collision
    {
        public Collider collider;
        public Vector3 relativeVelocity;
        public ContactPoint[] contacts;

        public Rigidbody rigidbody
        {
            get { return collider.attachedRigidbody; }
        }

        public Transform transform
        {
            get { return rigidbody != null ? rigidbody.transform : collider.transform; }
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1;
        public bool isKinematic;

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        /// <summary>
        /// Sets the transform at once, whereas Unity applies MovePosition during the next physics
        /// step; MoveRotation below behaves the same way.
        /// </summary>
        public void MovePosition(Vector3 p)
        {
            transform.position = p;
        }

        public void MoveRotation(Quaternion r)
        {
            transform.rotation = r;
        }

        public void AddForce(Vector3 force)
        {
            AddForce(force, ForceMode.Force);
        }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic)
            {
                return;
            }
            switch (mode)
            {
                case ForceMode.Force:
                    // Velocity changes at the moment of the call. Unity applies added forces
                    // during its next simulation step, so velocity read right after AddForce
                    // differs from Unity.
                    velocity += force / mass * Time.fixedDeltaTime;
                    break;
                case ForceMode.Impulse:
                    velocity += force / mass;
                    break;
            }
        }

        /// <summary>
        /// Empty, because bodies never sleep in this stub; in Unity, WakeUp wakes a sleeping body.
        /// </summary>
        public void WakeUp()
        {
        }
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody>(); }
        }

        public abstract Bounds bounds { get; }

        /// <summary>
        /// World bounds of a local box: the eight corners through the transform.
        /// </summary>
        protected Bounds WorldBox(Vector3 center, Vector3 size)
        {
            Matrix4x4 m = transform.localToWorldMatrix;
            Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            Vector3 max = -min;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = center + new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
                corner = m.MultiplyPoint(Vector3.Scale(corner - center, size) + center);
                min = Vector3.Min(min, corner);
                max = Vector3.Max(max, corner);
            }
            return new Bounds((min + max) * 0.5f, max - min);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get { return WorldBox(center, size); }
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
                // No center offset is applied, unlike Unity's SphereCollider, which has a center
                // property that shifts the sphere from the transform position.
                return new Bounds(transform.position, new Vector3(r, r, r) * 2);
            }
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        static Dictionary<(Collider, Collider), Contact> contacts = new Dictionary<(Collider, Collider), Contact>();

        class Contact
        {
            public Collider a;
            public Collider b;
            public bool trigger;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);
        }

        /// <summary>
        /// The nearest enabled collider whose bounds the ray enters; a ray starting inside a
        /// collider or on its bounds does not hit it.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float best = maxDistance;
            foreach (Collider c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }
                // Hit tests use each collider's world axis-aligned box, so a sphere or a rotated
                // box is hit as its bounding box. Unity tests the real shape.
                Bounds b = c.bounds;
                float enter;
                Vector3 normal;
                if (Enter(ray, b, out enter, out normal) && enter <= best)
                {
                    best = enter;
                    hitInfo.collider = c;
                    hitInfo.point = ray.GetPoint(enter);
                    hitInfo.normal = normal;
                }
            }
            return hitInfo.collider != null;
        }

        static bool Enter(Ray ray, Bounds b, out float enter, out Vector3 normal)
        {
            enter = 0;
            normal = Vector3.zero;
            float near = float.MinValue;
            float far = float.MaxValue;
            Vector3 min = b.min;
            Vector3 max = b.max;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = axis == 0 ? ray.origin.x : axis == 1 ? ray.origin.y : ray.origin.z;
                float d = axis == 0 ? ray.direction.x : axis == 1 ? ray.direction.y : ray.direction.z;
                float lo = axis == 0 ? min.x : axis == 1 ? min.y : min.z;
                float hi = axis == 0 ? max.x : axis == 1 ? max.y : max.z;
                if (Math.Abs(d) < 1e-8f)
                {
                    if (o < lo || o > hi)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (lo - o) / d;
                float t2 = (hi - o) / d;
                float sign = -1;
                if (t1 > t2)
                {
                    float tmp = t1;
                    t1 = t2;
                    t2 = tmp;
                    sign = 1;
                }
                if (t1 > near)
                {
                    near = t1;
                    normal = Vector3.zero;
                    if (axis == 0) normal.x = sign;
                    if (axis == 1) normal.y = sign;
                    if (axis == 2) normal.z = sign;
                }
                far = Math.Min(far, t2);
                if (near > far)
                {
                    return false;
                }
            }
            if (near < 1e-4f)
            {
                return false;
            }
            enter = near;
            return true;
        }

        static List<Collider> Colliders()
        {
            List<Collider> all = new List<Collider>();
            foreach (GameObject go in Engine.objects)
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components)
                {
                    if (c is Collider col && col.enabled)
                    {
                        all.Add(col);
                    }
                }
            }
            return all;
        }

        /// <summary>
        /// One physics step: bodies move, then contacts begin, stay and end.
        /// </summary>
        internal static void Simulate(float dt)
        {
            foreach (GameObject go in Engine.objects)
            {
                Rigidbody rb = go.GetComponent<Rigidbody>();
                if (rb != null && !rb.isKinematic && go.activeInHierarchy)
                {
                    rb.transform.position += rb.velocity * dt;
                    float w = rb.angularVelocity.magnitude;
                    if (w > 0)
                    {
                        rb.transform.rotation = Quaternion.AngleAxis(w * dt * (180f / MathF.PI), rb.angularVelocity / w) * rb.transform.rotation;
                    }
                }
            }
            List<Collider> all = Colliders();
            Dictionary<(Collider, Collider), Contact> now = new Dictionary<(Collider, Collider), Contact>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i];
                    Collider b = all[j];
                    Rigidbody ra = a.attachedRigidbody;
                    Rigidbody rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || (ra != null && ra == rb) || !a.bounds.Intersects(b.bounds))
                    {
                        continue;
                    }
                    (Collider, Collider) key = Key(a, b);
                    Contact c = new Contact();
                    c.a = a;
                    c.b = b;
                    c.trigger = a.isTrigger || b.isTrigger;
                    now[key] = c;
                }
            }
            Dictionary<(Collider, Collider), Contact> before = contacts;
            contacts = now;
            foreach (KeyValuePair<(Collider, Collider), Contact> p in now)
            {
                Contact c = p.Value;
                bool stays = before.ContainsKey(p.Key);
                if (c.trigger)
                {
                    // Triggers get only enter and exit messages. Unity also sends OnTriggerStay on
                    // every step while the pair overlaps, which never happens here.
                    if (!stays)
                    {
                        SendBoth(c, "OnTriggerEnter");
                    }
                }
                else
                {
                    SendBoth(c, stays ? "OnCollisionStay" : "OnCollisionEnter");
                }
            }
            foreach (KeyValuePair<(Collider, Collider), Contact> p in before)
            {
                Contact c = p.Value;
                if (!now.ContainsKey(p.Key) && Alive(c.a) && Alive(c.b))
                {
                    SendBoth(c, c.trigger ? "OnTriggerExit" : "OnCollisionExit");
                }
            }
        }

        static bool Alive(Collider c)
        {
            return c != null && c.enabled && c.gameObject.activeInHierarchy;
        }

        static (Collider, Collider) Key(Collider a, Collider b)
        {
            return a.GetHashCode() <= b.GetHashCode() ? (a, b) : (b, a);
        }

        static void SendBoth(Contact c, string message)
        {
            Deliver(c.a, c.b, message, c.trigger);
            Deliver(c.b, c.a, message, c.trigger);
        }

        static void Deliver(Collider self, Collider other, string message, bool trigger)
        {
            object arg = other;
            if (!trigger)
            {
                arg = MakeCollision(self, other);
            }
            Engine.Send(self.gameObject, message, arg, true);
            Rigidbody body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject)
            {
                Engine.Send(body.gameObject, message, arg, true);
            }
        }

        static Collision MakeCollision(Collider self, Collider other)
        {
            Bounds a = self.bounds;
            Bounds b = other.bounds;
            Vector3 lo = Vector3.Max(a.min, b.min);
            Vector3 hi = Vector3.Min(a.max, b.max);
            ContactPoint cp = new ContactPoint();
            // Gives one contact point, at the middle of the overlap of the two bounding boxes;
            // Unity reports the actual contact points between the shapes.
            cp.point = (lo + hi) * 0.5f;
            cp.otherCollider = other;
            Collision col = new Collision();
            col.collider = other;
            col.contacts = new ContactPoint[] { cp };
            Rigidbody rs = self.attachedRigidbody;
            Rigidbody ro = other.attachedRigidbody;
            col.relativeVelocity = (ro == null ? Vector3.zero : ro.velocity) - (rs == null ? Vector3.zero : rs.velocity);
            return col;
        }

        internal static void Reset()
        {
            contacts.Clear();
        }
    }
}
