// Stand-in for UnityEngine.RectTransform and RectTransformUtility: anchors, pivot and size of a UI rectangle, plain math.
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        // Unity's defaults for a new UI element.
        private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 m_SizeDelta = new Vector2(100f, 100f);
        private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMin
        {
            get { return m_AnchorMin; }
            set { KeepPosition(() => m_AnchorMin = value); }
        }

        public Vector2 anchorMax
        {
            get { return m_AnchorMax; }
            set { KeepPosition(() => m_AnchorMax = value); }
        }

        public Vector2 pivot
        {
            get { return m_Pivot; }
            set { KeepPosition(() => m_Pivot = value); }
        }

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; hasChanged = true; }
        }

        // The pivot's position relative to the anchor reference point; stored through localPosition.
        public Vector2 anchoredPosition
        {
            get
            {
                Vector3 lp = localPosition;
                Vector2 reference = AnchorReference();
                return new Vector2(lp.x - reference.x, lp.y - reference.y);
            }
            set
            {
                Vector3 lp = localPosition;
                Vector2 reference = AnchorReference();
                localPosition = new Vector3(reference.x + value.x, reference.y + value.y, lp.z);
            }
        }

        // The rectangle in this transform's own space, with the pivot at the origin.
        public Rect rect
        {
            get
            {
                Vector2 size = Size();
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }

        private Vector2 Size()
        {
            Vector2 parentSize = ParentRect().size;
            return new Vector2(
                (m_AnchorMax.x - m_AnchorMin.x) * parentSize.x + m_SizeDelta.x,
                (m_AnchorMax.y - m_AnchorMin.y) * parentSize.y + m_SizeDelta.y);
        }

        private Rect ParentRect()
        {
            RectTransform p = parent as RectTransform;
            // Without a RectTransform parent the parent counts as zero-sized, so the size is
            // sizeDelta alone; in Unity a root canvas's RectTransform takes its size from the
            // screen instead.
            return p != null ? p.rect : new Rect(0f, 0f, 0f, 0f);
        }

        // Where anchoredPosition is measured from, in the parent's space.
        private Vector2 AnchorReference()
        {
            Rect pr = ParentRect();
            float minX = pr.x + m_AnchorMin.x * pr.width;
            float maxX = pr.x + m_AnchorMax.x * pr.width;
            float minY = pr.y + m_AnchorMin.y * pr.height;
            float maxY = pr.y + m_AnchorMax.y * pr.height;
            return new Vector2(minX + (maxX - minX) * m_Pivot.x, minY + (maxY - minY) * m_Pivot.y);
        }

        // Anchors and pivot are edited with anchoredPosition held, as Unity does.
        private void KeepPosition(System.Action change)
        {
            Vector2 held = anchoredPosition;
            change();
            anchoredPosition = held;
        }
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null)
            {
                return new Vector2(worldPoint.x, worldPoint.y);
            }
            Vector3 screen = cam.WorldToScreenPoint(worldPoint);
            return new Vector2(screen.x, screen.y);
        }

        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector3.zero;
            Ray ray = cam == null
                ? new Ray(new Vector3(screenPoint.x, screenPoint.y, -100f), Vector3.forward)
                : cam.ScreenPointToRay(screenPoint);
            Vector3 normal = rect.rotation * Vector3.back;
            float facing = Vector3.Dot(ray.direction, normal);
            if (Mathf.Approximately(facing, 0f))
            {
                return false;
            }
            float distance = Vector3.Dot(rect.position - ray.origin, normal) / facing;
            if (distance < 0f)
            {
                return false;
            }
            worldPoint = ray.origin + ray.direction * distance;
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Vector3 world;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out world))
            {
                return false;
            }
            Vector3 local = rect.InverseTransformPoint(world);
            localPoint = new Vector2(local.x, local.y);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector2 local;
            if (!ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out local))
            {
                return false;
            }
            return rect.rect.Contains(local);
        }
    }
}
