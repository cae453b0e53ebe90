// Stand-in for UnityEngine.UI.ScrollRect: its vertical scrollbar's value places the content inside the view (plain rect math).
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] private RectTransform m_Content;
        [SerializeField] private Scrollbar m_VerticalScrollbar;

        private UnityAction<float> m_OnScrollbar;

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public Scrollbar verticalScrollbar
        {
            get { return m_VerticalScrollbar; }
            set
            {
                Unhook();
                m_VerticalScrollbar = value;
                if (IsActive())
                {
                    Hook();
                }
            }
        }

        // 0 shows the bottom of the content, 1 its top.
        public float verticalNormalizedPosition
        {
            get
            {
                float contentMin, contentSize, viewMin, viewSize;
                if (!Bounds(out contentMin, out contentSize, out viewMin, out viewSize))
                {
                    return 0f;
                }
                float hidden = contentSize - viewSize;
                if (hidden <= 0f)
                {
                    return viewMin > contentMin ? 1f : 0f;
                }
                return (viewMin - contentMin) / hidden;
            }
            set
            {
                float contentMin, contentSize, viewMin, viewSize;
                if (!Bounds(out contentMin, out contentSize, out viewMin, out viewSize))
                {
                    return;
                }
                float hidden = contentSize - viewSize;
                float wantedMin = viewMin - value * hidden;
                float offset = wantedMin - contentMin;
                if (Mathf.Abs(offset) > 0.001f)
                {
                    Vector2 position = m_Content.anchoredPosition;
                    m_Content.anchoredPosition = new Vector2(position.x, position.y + offset);
                }
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            Hook();
        }

        protected override void OnDisable()
        {
            Unhook();
            base.OnDisable();
        }

        /// <summary>
        /// The link runs one way here: the scrollbar moves the content, but content moved any other
        /// way never updates the scrollbar's value or size, which Unity does each LateUpdate.
        /// </summary>
        private void Hook()
        {
            if (m_VerticalScrollbar == null)
            {
                return;
            }
            if (m_OnScrollbar == null)
            {
                m_OnScrollbar = v => verticalNormalizedPosition = v;
            }
            m_VerticalScrollbar.onValueChanged.AddListener(m_OnScrollbar);
        }

        private void Unhook()
        {
            if (m_VerticalScrollbar != null && m_OnScrollbar != null)
            {
                m_VerticalScrollbar.onValueChanged.RemoveListener(m_OnScrollbar);
            }
        }

        // The content's and the view's vertical extent, both in the view's space.
        private bool Bounds(out float contentMin, out float contentSize, out float viewMin, out float viewSize)
        {
            contentMin = contentSize = viewMin = viewSize = 0f;
            // The view is always the ScrollRect's own rectangle here; Unity measures against the
            // viewport when one is set.
            RectTransform view = transform as RectTransform;
            if (m_Content == null || view == null)
            {
                return false;
            }
            Rect contentRect = m_Content.rect;
            Vector3 low = view.InverseTransformPoint(m_Content.TransformPoint(new Vector3(contentRect.xMin, contentRect.yMin, 0f)));
            Vector3 high = view.InverseTransformPoint(m_Content.TransformPoint(new Vector3(contentRect.xMax, contentRect.yMax, 0f)));
            contentMin = Mathf.Min(low.y, high.y);
            contentSize = Mathf.Abs(high.y - low.y);
            Rect viewRect = view.rect;
            viewMin = viewRect.yMin;
            viewSize = viewRect.height;
            return true;
        }
    }
}
