// Stand-in for UnityEngine.Renderer and its kinds (MeshRenderer, SkinnedMeshRenderer, SpriteRenderer,
// LineRenderer, TrailRenderer): they keep their materials and settings; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        // The art is not here: a renderer starts with Unity's built-in default material in its one slot.
        static Material defaultMaterial;

        Material[] slots;

        public bool enabled { get; set; } = true;
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;

        Material[] Slots
        {
            get
            {
                if (slots == null)
                {
                    if (defaultMaterial == null)
                    {
                        // Unity's default material has a real shader; here its shader is null.
                        defaultMaterial = new Material((Shader)null);
                        defaultMaterial.name = "Default-Material";
                    }
                    slots = new[] { defaultMaterial };
                }
                return slots;
            }
        }

        public Material sharedMaterial
        {
            get { var s = Slots; return s.Length == 0 ? null : s[0]; }
            set { SetSlot0(value); }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])Slots.Clone(); }
            set { slots = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        // Unity's rule: reading .material gives this renderer its own copy of the shared material
        // (once), so changes do not reach the asset or other renderers.
        public Material material
        {
            get
            {
                var s = Slots;
                if (s.Length == 0)
                {
                    return null;
                }
                var own = OwnCopy(s[0]);
                if (!ReferenceEquals(own, s[0]))
                {
                    SetSlot0(own);
                }
                return own;
            }
            set { SetSlot0(value); }
        }

        public Material[] materials
        {
            get
            {
                // A new array each time: a copied renderer may still share the old one.
                var s = (Material[])Slots.Clone();
                for (int i = 0; i < s.Length; i++)
                {
                    s[i] = OwnCopy(s[i]);
                }
                slots = s;
                return (Material[])s.Clone();
            }
            set { sharedMaterials = value; }
        }

        void SetSlot0(Material value)
        {
            var s = (Material[])Slots.Clone();
            if (s.Length == 0)
            {
                s = new Material[1];
            }
            s[0] = value;
            slots = s;
        }

        Material OwnCopy(Material m)
        {
            if (m == null || m.instanceOwner == this)
            {
                return m;
            }
            var copy = new Material(m);
            copy.name = m.name + " (Instance)";
            copy.instanceOwner = this;
            return copy;
        }

        // World-space box around what is drawn: the mesh's box moved by the transform, or a point
        // at the object's position when there is no mesh.
        public Bounds bounds
        {
            get
            {
                Mesh mesh = BoundsMesh();
                Transform t = transform;
                if (t == null)
                {
                    return new Bounds(Vector3.zero, Vector3.zero);
                }
                if (mesh == null)
                {
                    return new Bounds(t.position, Vector3.zero);
                }
                return Mesh.TransformBounds(mesh.bounds, t);
            }
        }

        /// <summary>
        /// Sprite, line and trail renderers find no MeshFilter mesh here, so their bounds are a
        /// point at the object. Unity sizes them from what they draw.
        /// </summary>
        internal virtual Mesh BoundsMesh()
        {
            var filter = gameObject == null ? null : GetComponent<MeshFilter>();
            return filter == null ? null : filter.sharedMesh;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        Dictionary<int, float> blendShapeWeights = new Dictionary<int, float>();

        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
        public Transform rootBone { get; set; }

        public float GetBlendShapeWeight(int index)
        {
            float weight;
            return blendShapeWeights.TryGetValue(index, out weight) ? weight : 0f;
        }

        public void SetBlendShapeWeight(int index, float value)
        {
            blendShapeWeights[index] = value;
        }

        internal override Mesh BoundsMesh() { return sharedMesh; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];

        public bool useWorldSpace { get; set; } = true;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public Color startColor { get; set; } = new Color(1f, 1f, 1f, 1f);
        public Color endColor { get; set; } = new Color(1f, 1f, 1f, 1f);

        // Growing keeps the points already there; new ones start at the origin.
        public int positionCount
        {
            get { return points.Length; }
            set
            {
                var resized = new Vector3[value < 0 ? 0 : value];
                System.Array.Copy(points, resized, System.Math.Min(points.Length, resized.Length));
                points = resized;
            }
        }

        public void SetVertexCount(int count) { positionCount = count; }

        public void SetPosition(int index, Vector3 position) { points[index] = position; }
        public Vector3 GetPosition(int index) { return points[index]; }

        public void SetPositions(Vector3[] positions)
        {
            int n = System.Math.Min(positions.Length, points.Length);
            System.Array.Copy(positions, points, n);
        }

        public int GetPositions(Vector3[] positions)
        {
            int n = System.Math.Min(positions.Length, points.Length);
            System.Array.Copy(points, positions, n);
            return n;
        }

        public void SetWidth(float start, float end)
        {
            startWidth = start;
            endWidth = end;
        }

        public void SetColors(Color start, Color end)
        {
            startColor = start;
            endColor = end;
        }
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public bool emitting { get; set; } = true;

        // The trail's points are not simulated, so there is nothing to remove.
        public void Clear()
        {
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off = 0,
        On = 1,
        TwoSided = 2,
        ShadowsOnly = 3
    }
}
