// Stand-in for UnityEngine.Physics and RaycastHit: there is no physics world here; RaycastAll meets the colliders'
// bounding boxes, the other queries find nothing (false, or an empty array); the settings are plain stored values.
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

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return false;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            return false;
        }

        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return false;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            return false;
        }

        // RaycastAll meets the box around each active, enabled collider of the scene on the mask's layers (the
        // shapes as their bounds), nearest first.
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            Vector3 dir = direction.normalized;
            var hits = new System.Collections.Generic.List<RaycastHit>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                float distance;
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0 || !RayMeetsBox(origin, dir, c.bounds, out distance) || distance > maxDistance)
                    continue;
                var hit = new RaycastHit { point = origin + dir * distance, distance = distance };
                hit.m_Collider = c;
                hits.Add(hit);
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return RaycastAll(ray.origin, ray.direction, maxDistance, layerMask);
        }

        // The slab test: the distance along the ray where it enters the box (0 when it starts inside).
        static bool RayMeetsBox(Vector3 origin, Vector3 dir, Bounds box, out float distance)
        {
            float near = 0f, far = float.PositiveInfinity;
            Vector3 min = box.min, max = box.max;
            for (int axis = 0; axis < 3; axis++)
            {
                if (Mathf.Abs(dir[axis]) < 1e-6f)
                {
                    if (origin[axis] < min[axis] || origin[axis] > max[axis]) { distance = 0f; return false; }
                    continue;
                }
                float t1 = (min[axis] - origin[axis]) / dir[axis], t2 = (max[axis] - origin[axis]) / dir[axis];
                near = Mathf.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, Mathf.Max(t1, t2));
            }
            distance = near;
            return near <= far;
        }

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation = default(Quaternion), int layerMask = AllLayers)
        {
            return new Collider[0];
        }

        // Colliders never touch here, so ignoring a pair changes nothing that can be seen.
        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
        }
    }
}
