// Stand-in for Unity's engine (UnityEngine): colliders, collisions, rigidbodies, physic materials and the
// Physics queries. No physics engine runs: components keep what is set on them, casts hit the enabled colliders
// of the scene by their world bounds, and collisions/triggers reach a script only when a host or test sends the
// message. Not Unity's code.
namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Acceleration = 5,
        Impulse = 1,
        VelocityChange = 2
    }

    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public enum RigidbodyInterpolation
    {
        None = 0,
        Interpolate = 1,
        Extrapolate = 2
    }

    public enum PhysicMaterialCombine
    {
        Average = 0,
        Minimum = 2,
        Multiply = 1,
        Maximum = 3
    }

    public class PhysicMaterial : Object
    {
        public PhysicMaterial() { }

        public PhysicMaterial(string name) { this.name = name; }

        public float bounciness { get; set; }
        public float dynamicFriction { get; set; }
        public float staticFriction { get; set; }
        public float dynamicFriction2 { get; set; }
        public float staticFriction2 { get; set; }
        public Vector3 frictionDirection2 { get; set; }
        public PhysicMaterialCombine frictionCombine { get; set; }
        public PhysicMaterialCombine bounceCombine { get; set; }
    }

    public class Collider : Component
    {
        private bool colliderEnabled = true;

        public bool enabled { get { return colliderEnabled; } set { colliderEnabled = value; } }

        public bool isTrigger { get; set; }

        public PhysicMaterial sharedMaterial { get; set; }

        public Rigidbody attachedRigidbody
        {
            // Looks only on this collider's own object. In Unity, attachedRigidbody also finds a
            // Rigidbody on a parent object.
            get { return gameObject != null ? gameObject.GetComponent<Rigidbody>() : null; }
        }

        // World-space box of the collider; a plain Collider is a point at its transform.
        public Bounds bounds
        {
            get { return PartsUtil.BoundsAt(transform, LocalCenter, LocalSize); }
        }

        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }

        internal virtual Vector3 LocalSize { get { return Vector3.zero; } }
    }

    public class BoxCollider : Collider
    {
        private Vector3 boxSize = Vector3.one;

        public Vector3 center { get; set; }

        public Vector3 size { get { return boxSize; } set { boxSize = value; } }

        internal override Vector3 LocalCenter { get { return center; } }

        internal override Vector3 LocalSize { get { return boxSize; } }
    }

    public class SphereCollider : Collider
    {
        private float sphereRadius = 0.5f;

        public Vector3 center { get; set; }

        public float radius { get { return sphereRadius; } set { sphereRadius = value; } }

        internal override Vector3 LocalCenter { get { return center; } }

        internal override Vector3 LocalSize
        {
            get { return new Vector3(2f * sphereRadius, 2f * sphereRadius, 2f * sphereRadius); }
        }
    }

    public class CapsuleCollider : Collider
    {
        private float capsuleRadius = 0.5f;
        private float capsuleHeight = 2f;
        private int capsuleDirection = 1;

        public Vector3 center { get; set; }

        public float radius { get { return capsuleRadius; } set { capsuleRadius = value; } }

        public float height { get { return capsuleHeight; } set { capsuleHeight = value; } }

        // 0 = x, 1 = y (default), 2 = z.
        public int direction { get { return capsuleDirection; } set { capsuleDirection = value; } }

        internal override Vector3 LocalCenter { get { return center; } }

        internal override Vector3 LocalSize
        {
            get
            {
                float d = 2f * capsuleRadius;
                float h = Mathf.Max(capsuleHeight, d);
                return new Vector3(capsuleDirection == 0 ? h : d, capsuleDirection == 1 ? h : d, capsuleDirection == 2 ? h : d);
            }
        }
    }

    public struct ContactPoint
    {
        private Vector3 contactPoint;
        private Vector3 contactNormal;

        // Stand-in only: hosts and tests build the contacts of a Collision they send.
        public ContactPoint(Vector3 point, Vector3 normal)
        {
            contactPoint = point;
            contactNormal = normal;
        }

        public Vector3 point { get { return contactPoint; } }

        public Vector3 normal { get { return contactNormal; } }
    }

    public class Collision
    {
        private readonly Collider other;
        private readonly ContactPoint[] contactPoints;

        public Collision() : this(null) { }

        // Stand-in only: a collision with the given collider, for hosts and tests sending OnCollision*.
        public Collision(Collider collider, params ContactPoint[] contacts)
        {
            other = collider;
            contactPoints = contacts ?? new ContactPoint[0];
        }

        public Collider collider { get { return other; } }

        public GameObject gameObject { get { return other != null ? other.gameObject : null; } }

        public Transform transform { get { return other != null ? other.transform : null; } }

        public Rigidbody rigidbody { get { return other != null ? other.attachedRigidbody : null; } }

        public ContactPoint[] contacts { get { return contactPoints; } }

        public Vector3 relativeVelocity { get; set; }
    }

    public class Rigidbody : Component
    {
        private float bodyMass = 1f;
        private bool bodyUseGravity = true;

        public Vector3 velocity { get; set; }

        public Vector3 angularVelocity { get; set; }

        public float mass { get { return bodyMass; } set { bodyMass = value; } }

        public float drag { get; set; }

        public bool isKinematic { get; set; }

        public bool useGravity { get { return bodyUseGravity; } set { bodyUseGravity = value; } }

        public bool freezeRotation { get; set; }

        public RigidbodyConstraints constraints { get; set; }

        public RigidbodyInterpolation interpolation { get; set; }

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

        public void AddForce(Vector3 force)
        {
            AddForce(force, ForceMode.Force);
        }

        // The force changes the velocity at once (one physics step for Force/Acceleration); nothing moves.
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            float m = bodyMass > 0f ? bodyMass : 1f;
            switch (mode)
            {
                case ForceMode.Force: velocity = velocity + force * (Time.fixedDeltaTime / m); break;
                case ForceMode.Acceleration: velocity = velocity + force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity = velocity + force / m; break;
                default: velocity = velocity + force; break;
            }
        }

        /// <summary>
        /// Sets the transform at once. In Unity, a Rigidbody moved this way reaches the position
        /// during the next physics step.
        /// </summary>
        public void MovePosition(Vector3 position)
        {
            transform.position = position;
        }

        public void MoveRotation(Quaternion rot)
        {
            transform.rotation = rot;
        }

        /// <summary>
        /// Both are empty here. In Unity they change the body's sleep state, which nothing in this
        /// stub tracks.
        /// </summary>
        public void WakeUp() { }

        public void Sleep() { }
    }

    public class Rigidbody2D : Component
    {
        private float bodyMass = 1f;

        public Vector2 velocity { get; set; }

        public float mass { get { return bodyMass; } set { bodyMass = value; } }

        public void AddForce(Vector2 force)
        {
            float m = mass > 0f ? mass : 1f;
            velocity = velocity + force * (Time.fixedDeltaTime / m);
        }
    }

    public struct RaycastHit
    {
        private Collider hitCollider;
        private Vector3 hitPoint;
        private Vector3 hitNormal;
        private float hitDistance;

        internal RaycastHit(Collider collider, Vector3 point, Vector3 normal, float distance)
        {
            hitCollider = collider;
            hitPoint = point;
            hitNormal = normal;
            hitDistance = distance;
        }

        public Collider collider { get { return hitCollider; } }

        public Vector3 point { get { return hitPoint; } set { hitPoint = value; } }

        public Vector3 normal { get { return hitNormal; } set { hitNormal = value; } }

        public float distance { get { return hitDistance; } set { hitDistance = value; } }

        public Transform transform { get { return hitCollider != null ? hitCollider.transform : null; } }

        public Rigidbody rigidbody { get { return hitCollider != null ? hitCollider.attachedRigidbody : null; } }
    }

    public sealed class Physics
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;

        private static Vector3 worldGravity = new Vector3(0f, -9.81f, 0f);

        static Physics()
        {
            EngineHost.OnReset += delegate { worldGravity = new Vector3(0f, -9.81f, 0f); };
        }

        public static Vector3 gravity { get { return worldGravity; } set { worldGravity = value; } }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, direction, out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
        {
            return Cast(start, end - start, out hitInfo, (end - start).magnitude, layerMask);
        }

        // The nearest enabled collider of the scene whose world bounds the ray enters within maxDistance; a ray
        // that starts inside a collider does not hit it.
        static bool Cast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            float[] o = { origin.x, origin.y, origin.z }, d = { dir.x, dir.y, dir.z };
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0)
                    continue;
                Bounds b = c.bounds;
                float[] lo = { b.center.x - b.extents.x, b.center.y - b.extents.y, b.center.z - b.extents.z };
                float[] hi = { b.center.x + b.extents.x, b.center.y + b.extents.y, b.center.z + b.extents.z };
                float near = 0f, far = maxDistance;
                int axis = -1;
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    if (d[i] == 0f)
                    {
                        if (o[i] < lo[i] || o[i] > hi[i]) far = -1f;
                        continue;
                    }
                    float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                    if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                    if (t1 > near) { near = t1; axis = i; }
                    far = Mathf.Min(far, t2);
                }
                if (axis < 0 || near > far || (hitInfo.collider != null && near >= hitInfo.distance))
                    continue;
                float[] n = new float[3];
                // The normal is the face of the bounds box that the ray entered. So spheres and
                // capsules get a box-face normal, not the surface normal that Unity gives.
                n[axis] = d[axis] > 0f ? -1f : 1f;
                hitInfo = new RaycastHit(c, origin + dir * near, new Vector3(n[0], n[1], n[2]), near);
            }
            return hitInfo.collider != null;
        }
    }

    internal static class PartsUtil
    {
        // The scale of a transform in the world, ignoring rotation.
        internal static Vector3 WorldScale(Transform t)
        {
            Vector3 s = Vector3.one;
            for (Transform p = t; p != null; p = p.parent)
            {
                Vector3 l = p.localScale;
                s = new Vector3(s.x * l.x, s.y * l.y, s.z * l.z);
            }
            return s;
        }

        // An axis-aligned box around a local centre and size, placed by the transform.
        internal static Bounds BoundsAt(Transform t, Vector3 localCenter, Vector3 localSize)
        {
            if (t == null) return new Bounds(localCenter, localSize);
            Vector3 s = WorldScale(t);
            Vector3 scaledCenter = new Vector3(localCenter.x * s.x, localCenter.y * s.y, localCenter.z * s.z);
            Vector3 worldCenter = t.position + t.rotation * scaledCenter;
            // The size is scaled but not widened for rotation. In Unity, a rotated collider's
            // world bounds grow to enclose the rotated shape.
            Vector3 size = new Vector3(Mathf.Abs(localSize.x * s.x), Mathf.Abs(localSize.y * s.y), Mathf.Abs(localSize.z * s.z));
            return new Bounds(worldCenter, size);
        }
    }
}
