// Stand-in for UnityEngine.Mesh and MeshFilter: a mesh keeps its arrays and blend shape names, and
// computes its normals and bounds from them; a filter keeps its mesh.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        int[] tris = new int[0];
        Vector3[] norms = new Vector3[0];
        Color[] cols = new Color[0];
        Vector2[] uvs = new Vector2[0];
        List<string> blendShapeNames = new List<string>();

        public Mesh()
        {
        }

        // Setting the vertices also sets the bounds, as in Unity.
        public Vector3[] vertices
        {
            get { return (Vector3[])verts.Clone(); }
            set
            {
                verts = value == null ? new Vector3[0] : (Vector3[])value.Clone();
                RecalculateBounds();
            }
        }

        public int[] triangles
        {
            get { return (int[])tris.Clone(); }
            set { tris = value == null ? new int[0] : (int[])value.Clone(); }
        }

        public Vector3[] normals
        {
            get { return (Vector3[])norms.Clone(); }
            set { norms = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        public Color[] colors
        {
            get { return (Color[])cols.Clone(); }
            set { cols = value == null ? new Color[0] : (Color[])value.Clone(); }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])uvs.Clone(); }
            set { uvs = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
        }

        public int vertexCount { get { return verts.Length; } }

        public Bounds bounds { get; set; }

        public int blendShapeCount { get { return blendShapeNames.Count; } }

        // Only the shape's name is kept; its frame deltas are not used by anything here.
        public void AddBlendShapeFrame(string shapeName, float frameWeight, Vector3[] deltaVertices, Vector3[] deltaNormals, Vector3[] deltaTangents)
        {
            if (!blendShapeNames.Contains(shapeName))
            {
                blendShapeNames.Add(shapeName);
            }
        }

        public void Clear()
        {
            verts = new Vector3[0];
            tris = new int[0];
            norms = new Vector3[0];
            cols = new Color[0];
            uvs = new Vector2[0];
            bounds = new Bounds(Vector3.zero, Vector3.zero);
        }

        public void RecalculateBounds()
        {
            if (verts.Length == 0)
            {
                bounds = new Bounds(Vector3.zero, Vector3.zero);
                return;
            }
            var b = new Bounds(verts[0], Vector3.zero);
            for (int i = 1; i < verts.Length; i++)
            {
                b.Encapsulate(verts[i]);
            }
            bounds = b;
        }

        // Each vertex normal is the normalized sum of the face normals of the triangles using it.
        public void RecalculateNormals()
        {
            var sums = new Vector3[verts.Length];
            for (int i = 0; i + 2 < tris.Length; i += 3)
            {
                int a = tris[i], b = tris[i + 1], c = tris[i + 2];
                Vector3 face = Vector3.Cross(verts[b] - verts[a], verts[c] - verts[a]);
                sums[a] += face;
                sums[b] += face;
                sums[c] += face;
            }
            for (int i = 0; i < sums.Length; i++)
            {
                sums[i] = sums[i].normalized;
            }
            norms = sums;
        }

        // The world-space box around a local box moved by a transform.
        internal static Bounds TransformBounds(Bounds local, Transform t)
        {
            Vector3 min = local.min, max = local.max;
            Bounds result = new Bounds(t.TransformPoint(min), Vector3.zero);
            for (int i = 1; i < 8; i++)
            {
                var corner = new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z);
                result.Encapsulate(t.TransformPoint(corner));
            }
            return result;
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }
}
