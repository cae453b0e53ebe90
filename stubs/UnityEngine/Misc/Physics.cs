// Stand-in for UnityEngine.Physics and RaycastHit: there is no physics world here; the rays and boxes meet the
// colliders' bounding boxes; the settings are plain stored values.
namespace UnityEngine
{
    public struct RaycastHit
    {
        internal Collider m_Collider;
        private Vector3 m_Point;
        private Vector3 m_Normal;
        private float m_Distance;

        public Collider collider { get { return m_Collider; } }
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
        public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
        public Vector3 point { get { return m_Point; } set { m_Point = value; } }
        public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
        public float distance { get { return m_Distance; } set { m_Distance = value; } }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        // Raycast answers the nearest collider the ray meets within the distance on the mask's layers.
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hitInfo;
            return Raycast(origin, direction, out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit[] hits = RaycastAll(origin, direction, maxDistance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
            return hits.Length > 0;
        }

        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, maxDistance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        // RaycastAll meets the box around each active, enabled collider of the scene on the mask's layers (the
        // shapes as their bounds), nearest first.
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var ray = new Ray(origin, direction);
            var hits = new System.Collections.Generic.List<RaycastHit>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                RaycastHit hit;
                if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && c.Raycast(ray, out hit, maxDistance))
                    hits.Add(hit);
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return RaycastAll(ray.origin, ray.direction, maxDistance, layerMask);
        }

        // The slab test: the distance along the ray where it enters the box and the normal of the face it enters by; as
        // in the engine, a ray that starts inside a box (or on its face) does not meet it.
        internal static bool RayMeetsBox(Vector3 origin, Vector3 dir, Bounds box, out float distance, out Vector3 normal)
        {
            float near = 0f, far = float.PositiveInfinity;
            distance = 0f;
            normal = Vector3.zero;
            Vector3 min = box.min, max = box.max;
            for (int axis = 0; axis < 3; axis++)
            {
                if (Mathf.Abs(dir[axis]) < 1e-6f)
                {
                    if (origin[axis] < min[axis] || origin[axis] > max[axis]) return false;
                    continue;
                }
                float t1 = (min[axis] - origin[axis]) / dir[axis], t2 = (max[axis] - origin[axis]) / dir[axis];
                if (Mathf.Min(t1, t2) > near)
                {
                    near = Mathf.Min(t1, t2);
                    normal = Vector3.zero;
                    normal[axis] = dir[axis] > 0f ? -1f : 1f;
                }
                far = Mathf.Min(far, Mathf.Max(t1, t2));
            }
            distance = near;
            return near <= far && near > 0f;
        }

        static bool Meet(Bounds a, Bounds b)
        {
            return a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.y <= b.max.y && a.max.y >= b.min.y && a.min.z <= b.max.z && a.max.z >= b.min.z;
        }

        // OverlapBox finds each active, enabled collider on the mask's layers whose box meets the given box (turned by
        // the orientation, taken as the box around it).
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation = default(Quaternion), int layerMask = AllLayers)
        {
            var box = new Bounds(center, Vector3.zero);
            Quaternion turn = orientation == default(Quaternion) ? Quaternion.identity : orientation;
            for (int corner = 0; corner < 8; corner++)
            {
                var offset = new Vector3((corner & 1) == 0 ? -halfExtents.x : halfExtents.x, (corner & 2) == 0 ? -halfExtents.y : halfExtents.y,
                    (corner & 4) == 0 ? -halfExtents.z : halfExtents.z);
                box.Encapsulate(center + turn * offset);
            }
            var found = new System.Collections.Generic.List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
                if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && Meet(c.bounds, box))
                    found.Add(c);
            return found.ToArray();
        }

        // Colliders never touch here, so ignoring a pair changes nothing that can be seen.
        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
        }
    }
}
