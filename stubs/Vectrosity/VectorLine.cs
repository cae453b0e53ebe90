// Stand-in for Vectrosity (VectorLine): a line keeps its points, texture and width and computes curve and spline
// points; Draw renders nothing.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
    public enum LineType
    {
        Continuous,
        Discrete,
        Points,
    }

    public enum Joins
    {
        Fill,
        Weld,
        None,
    }

    public class VectorLine
    {
        public string name;
        public Texture texture;
        public float lineWidth;
        public LineType lineType;
        public Joins joins;

        private List<Vector2> m_Points2;
        private RectTransform m_RectTransform;

        public VectorLine(string name, List<Vector2> points, Texture texture, float width, LineType lineType, Joins joins)
        {
            this.name = name;
            this.texture = texture;
            lineWidth = width;
            this.lineType = lineType;
            this.joins = joins;
            m_Points2 = points ?? new List<Vector2>();

            // The line's own UI object, which callers place under their canvas.
            GameObject go = new GameObject(name, typeof(RectTransform));
            m_RectTransform = go.GetComponent<RectTransform>();
        }

        public List<Vector2> points2
        {
            get { return m_Points2; }
        }

        public RectTransform rectTransform
        {
            get { return m_RectTransform; }
        }

        // Sets the number of points, padding with zero points or cutting off the end.
        public void Resize(int newCount)
        {
            if (newCount < 0)
            {
                newCount = 0;
            }
            if (m_Points2.Count > newCount)
            {
                m_Points2.RemoveRange(newCount, m_Points2.Count - newCount);
            }
            while (m_Points2.Count < newCount)
            {
                m_Points2.Add(Vector2.zero);
            }
        }

        // A cubic Bezier curve from anchor1 to anchor2, written as segments + 1 points from the start of the line.
        public void MakeCurve(Vector3 anchor1, Vector3 control1, Vector3 anchor2, Vector3 control2, int segments)
        {
            if (segments < 1)
            {
                return;
            }
            EnsureCount(segments + 1);
            for (int i = 0; i <= segments; i++)
            {
                float t = (float)i / segments;
                float u = 1f - t;
                Vector3 p = u * u * u * anchor1 + 3f * u * u * t * control1 + 3f * u * t * t * control2 + t * t * t * anchor2;
                m_Points2[i] = new Vector2(p.x, p.y);
            }
        }

        // A Catmull-Rom spline through the given points, written as segments + 1 points from the start of the line.
        public void MakeSpline(Vector2[] splinePoints, int segments)
        {
            if (splinePoints == null || splinePoints.Length < 2 || segments < 1)
            {
                return;
            }
            EnsureCount(segments + 1);
            int last = splinePoints.Length - 1;
            for (int i = 0; i <= segments; i++)
            {
                float position = (float)i / segments * last;
                int k = Mathf.Min((int)position, last - 1);
                float t = position - k;
                Vector2 p0 = splinePoints[Mathf.Max(k - 1, 0)];
                Vector2 p1 = splinePoints[k];
                Vector2 p2 = splinePoints[k + 1];
                Vector2 p3 = splinePoints[Mathf.Min(k + 2, last)];
                float t2 = t * t;
                float t3 = t2 * t;
                m_Points2[i] = 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
            }
        }

        // Nothing is rendered.
        public void Draw()
        {
        }

        private void EnsureCount(int count)
        {
            if (m_Points2.Count < count)
            {
                Resize(count);
            }
        }
    }
}
