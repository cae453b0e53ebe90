// Stand-in for UnityEngine.Material and Shader: a material keeps its property values by name and by
// Shader.PropertyToID id, and its keywords; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, int> propertyIds = new Dictionary<string, int>();
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        public static int globalMaximumLOD { get; set; } = int.MaxValue;
        public int maximumLOD { get; set; } = int.MaxValue;

        // The same name always gives the same id for the whole session.
        public static int PropertyToID(string name)
        {
            name = name ?? "";
            int id;
            if (!propertyIds.TryGetValue(name, out id))
            {
                id = propertyIds.Count + 1;
                propertyIds.Add(name, id);
            }
            return id;
        }

        // The shader assets are not here; each name asked for stands for one shader object.
        public static Shader Find(string name)
        {
            // Unity gives null for a name with no shader. Here only a null or empty name does, and
            // every other name gets a shader object.
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            Shader shader;
            if (!shaders.TryGetValue(name, out shader) || shader == null)
            {
                shader = new Shader();
                shader.name = name;
                shaders[name] = shader;
            }
            return shader;
        }
    }

    public class Material : Object
    {
        static readonly int ColorId = Shader.PropertyToID("_Color");
        static readonly int MainTexId = Shader.PropertyToID("_MainTex");

        Dictionary<int, float> floats = new Dictionary<int, float>();
        Dictionary<int, Color> colors = new Dictionary<int, Color>();
        Dictionary<int, Vector4> vectors = new Dictionary<int, Vector4>();
        Dictionary<int, Texture> textures = new Dictionary<int, Texture>();
        Dictionary<int, Vector2> offsets = new Dictionary<int, Vector2>();
        Dictionary<int, Vector2> scales = new Dictionary<int, Vector2>();
        List<string> keywords = new List<string>();
        int queue = -1;

        // The renderer that made this material as its own copy (see Renderer.material).
        internal Renderer instanceOwner;

        // For the engine's own copies (Instantiate, loading).
        Material()
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            if (source == null)
            {
                return;
            }
            name = source.name;
            shader = source.shader;
            queue = source.queue;
            foreach (var p in source.floats) floats[p.Key] = p.Value;
            foreach (var p in source.colors) colors[p.Key] = p.Value;
            foreach (var p in source.vectors) vectors[p.Key] = p.Value;
            foreach (var p in source.textures) textures[p.Key] = p.Value;
            foreach (var p in source.offsets) offsets[p.Key] = p.Value;
            foreach (var p in source.scales) scales[p.Key] = p.Value;
            keywords.AddRange(source.keywords);
        }

        public Shader shader { get; set; }

        // -1 means "the shader's queue"; the shader's queue is taken as Geometry (2000).
        public int renderQueue
        {
            get { return queue < 0 ? 2000 : queue; }
            set { queue = value; }
        }

        public Color color
        {
            get { return GetColor(ColorId); }
            set { SetColor(ColorId, value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture(MainTexId); }
            set { SetTexture(MainTexId, value); }
        }

        public Vector2 mainTextureOffset
        {
            get { return GetTextureOffset(MainTexId); }
            set { SetTextureOffset(MainTexId, value); }
        }

        public Vector2 mainTextureScale
        {
            get { return GetTextureScale(MainTexId); }
            set { SetTextureScale(MainTexId, value); }
        }

        public bool HasProperty(string name) { return HasProperty(Shader.PropertyToID(name)); }
        public bool HasProperty(int nameID)
        {
            // Unity answers from the shader's property list. Here the answer is true only once a
            // float, color, vector or texture has been set under that id, whatever the shader.
            return floats.ContainsKey(nameID) || colors.ContainsKey(nameID) || vectors.ContainsKey(nameID)
                || textures.ContainsKey(nameID);
        }

        public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
        public void SetFloat(int nameID, float value) { floats[nameID] = value; }
        public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }
        public float GetFloat(int nameID)
        {
            float value;
            return floats.TryGetValue(nameID, out value) ? value : 0f;
        }

        public void SetInt(string name, int value) { SetFloat(name, value); }
        public void SetInt(int nameID, int value) { SetFloat(nameID, value); }
        public int GetInt(string name) { return (int)GetFloat(name); }
        public int GetInt(int nameID) { return (int)GetFloat(nameID); }

        public void SetColor(string name, Color value) { SetColor(Shader.PropertyToID(name), value); }
        public void SetColor(int nameID, Color value) { colors[nameID] = value; }
        public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }
        public Color GetColor(int nameID)
        {
            Color value;
            return colors.TryGetValue(nameID, out value) ? value : new Color(0f, 0f, 0f, 0f);
        }

        public void SetVector(string name, Vector4 value) { SetVector(Shader.PropertyToID(name), value); }
        public void SetVector(int nameID, Vector4 value) { vectors[nameID] = value; }
        public Vector4 GetVector(string name) { return GetVector(Shader.PropertyToID(name)); }
        public Vector4 GetVector(int nameID)
        {
            Vector4 value;
            return vectors.TryGetValue(nameID, out value) ? value : new Vector4(0f, 0f, 0f, 0f);
        }

        public void SetTexture(string name, Texture value) { SetTexture(Shader.PropertyToID(name), value); }
        public void SetTexture(int nameID, Texture value) { textures[nameID] = value; }
        public Texture GetTexture(string name) { return GetTexture(Shader.PropertyToID(name)); }
        public Texture GetTexture(int nameID)
        {
            Texture value;
            return textures.TryGetValue(nameID, out value) ? value : null;
        }

        public void SetTextureOffset(string name, Vector2 value) { SetTextureOffset(Shader.PropertyToID(name), value); }
        public void SetTextureOffset(int nameID, Vector2 value) { offsets[nameID] = value; }
        public Vector2 GetTextureOffset(string name) { return GetTextureOffset(Shader.PropertyToID(name)); }
        public Vector2 GetTextureOffset(int nameID)
        {
            Vector2 value;
            return offsets.TryGetValue(nameID, out value) ? value : new Vector2(0f, 0f);
        }

        public void SetTextureScale(string name, Vector2 value) { SetTextureScale(Shader.PropertyToID(name), value); }
        public void SetTextureScale(int nameID, Vector2 value) { scales[nameID] = value; }
        public Vector2 GetTextureScale(string name) { return GetTextureScale(Shader.PropertyToID(name)); }
        public Vector2 GetTextureScale(int nameID)
        {
            Vector2 value;
            return scales.TryGetValue(nameID, out value) ? value : new Vector2(1f, 1f);
        }

        public void EnableKeyword(string keyword)
        {
            if (!keywords.Contains(keyword))
            {
                keywords.Add(keyword);
            }
        }

        public void DisableKeyword(string keyword) { keywords.Remove(keyword); }
        public bool IsKeywordEnabled(string keyword) { return keywords.Contains(keyword); }

        // Nothing is drawn; the pass is always there.
        public bool SetPass(int pass) { return true; }
    }
}
