// Stand-in for UnityEngine's physics components (Rigidbody, Collider and its kinds, CharacterController,
// Cloth) and the Collision data the engine sends: they keep their settings; there is no simulation.
namespace UnityEngine
{
    /// <summary>
    /// Physics components that only store their settings. AddForce turns a force into an immediate
    /// velocity change, scaled by mass and Time.fixedDeltaTime. Colliders report axis-aligned world
    /// boxes built from the transform and the shape sizes, and their raycasts test only those boxes
    /// through Physics.RayMeetsBox. CharacterController.Move shifts the transform by the full
    /// motion and reports no contacts. Collision carries only what its creator passes in, and it
    /// finds the hit object through the collider's attached rigidbody.
    /// </summary>
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5
    }

    [System.Flags]
    public enum CollisionFlags
    {
        None = 0,
        Sides = 1,
        Above = 2,
        Below = 4
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public bool detectCollisions { get; set; } = true;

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

        // The force becomes the change of velocity it would cause in one physics step.
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic)
            {
                return;
            }
            float m = mass <= 0f ? 1f : mass;
            switch (mode)
            {
                case ForceMode.Force:
                    velocity += force * (Time.fixedDeltaTime / m);
                    break;
                case ForceMode.Acceleration:
                    velocity += force * Time.fixedDeltaTime;
                    break;
                case ForceMode.Impulse:
                    velocity += force / m;
                    break;
                case ForceMode.VelocityChange:
                    velocity += force;
                    break;
            }
        }

        /// <summary>
        /// Unity moves the body during the next physics step; this stub sets the transform at once.
        /// </summary>
        public void MovePosition(Vector3 position) { transform.position = position; }
        public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        // The world-space box around the collider's shape; the base shape is the object's position.
        public Bounds bounds
        {
            get { return transform == null ? new Bounds() : WorldBounds(); }
        }

        internal virtual Bounds WorldBounds() { return new Bounds(transform.position, Vector3.zero); }

        // The ray meets this collider alone (its bounds), within the distance.
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float distance;
            Vector3 normal;
            Vector3 dir = ray.direction.normalized;
            if (!Physics.RayMeetsBox(ray.origin, dir, bounds, out distance, out normal) || distance > maxDistance)
                return false;
            hitInfo = new RaycastHit { point = ray.origin + dir * distance, distance = distance, normal = normal };
            hitInfo.m_Collider = this;
            return true;
        }

        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            Bounds b = bounds;
            Vector3 min = b.min, max = b.max;
            return new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y),
                Mathf.Clamp(position.z, min.z, max.z));
        }

        // A box given in the collider's local space, moved into the world.
        internal Bounds LocalBoxToWorld(Vector3 center, Vector3 size)
        {
            return Mesh.TransformBounds(new Bounds(center, size), transform);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds WorldBounds() { return LocalBoxToWorld(center, size); }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override Bounds WorldBounds()
        {
            Vector3 s = transform.lossyScale;
            float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            return new Bounds(transform.TransformPoint(center), new Vector3(2f * r, 2f * r, 2f * r));
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        // 0, 1, 2: the capsule's length runs along local x, y or z.
        public int direction { get; set; } = 1;

        internal override Bounds WorldBounds()
        {
            float length = Mathf.Max(height, 2f * radius);
            var size = new Vector3(2f * radius, 2f * radius, 2f * radius);
            size[direction] = length;
            return LocalBoxToWorld(center, size);
        }
    }

    public class CharacterController : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public Vector3 velocity { get; private set; }
        public CollisionFlags collisionFlags { get; private set; }

        // Nothing is there to collide with, so the controller never touches the ground.
        public bool isGrounded { get { return (collisionFlags & CollisionFlags.Below) != 0; } }

        // Moves the transform by the whole motion; with no physics nothing blocks it.
        public CollisionFlags Move(Vector3 motion)
        {
            transform.position = transform.position + motion;
            velocity = Time.deltaTime > 0f ? motion / Time.deltaTime : Vector3.zero;
            collisionFlags = CollisionFlags.None;
            return collisionFlags;
        }

        internal override Bounds WorldBounds()
        {
            return LocalBoxToWorld(center, new Vector3(2f * radius, Mathf.Max(height, 2f * radius), 2f * radius));
        }
    }

    public class Cloth : Component
    {
        public bool enabled { get; set; } = true;
    }

    public struct ContactPoint
    {
        public ContactPoint(Vector3 point, Vector3 normal, Collider thisCollider, Collider otherCollider)
        {
            this.point = point;
            this.normal = normal;
            this.thisCollider = thisCollider;
            this.otherCollider = otherCollider;
        }

        public Vector3 point { get; }
        public Vector3 normal { get; }
        public Collider thisCollider { get; }
        public Collider otherCollider { get; }
    }

    // What the engine passes to OnCollisionEnter/Stay/Exit; the host builds one when it sends them.
    public class Collision
    {
        public Collision()
        {
        }

        public Collision(Collider collider, Vector3 relativeVelocity, params ContactPoint[] contacts)
        {
            this.collider = collider;
            this.relativeVelocity = relativeVelocity;
            this.contacts = contacts ?? new ContactPoint[0];
        }

        public Collider collider { get; }
        public Vector3 relativeVelocity { get; }
        public ContactPoint[] contacts { get; } = new ContactPoint[0];

        public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }

        // The object hit: the one with its rigidbody when there is one, else the collider's.
        public Transform transform
        {
            get
            {
                Rigidbody body = rigidbody;
                return body != null ? body.transform : collider == null ? null : collider.transform;
            }
        }

        public GameObject gameObject { get { var t = transform; return t == null ? null : t.gameObject; } }
    }
}
