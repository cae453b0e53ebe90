// Stand-in for UnityEngine.Resources: loads from the Resources folder beside the build. A TextAsset comes from
// .xml/.txt/.bytes/.json/.csv, a ScriptableObject from <path>.json holding its serialized fields, a prefab is what the
// host registered or a blank placeholder for a shipped <path>.prefab, a sprite or texture a blank placeholder for a
// shipped image file; a missing path gives null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
        static readonly string[] textExtensions = { ".xml", ".txt", ".bytes", ".json", ".csv" };
        static readonly string[] imageExtensions = { ".png", ".jpg", ".psd", ".tga" };

        /// <summary>The folder that holds the resources (default: Resources beside the build).</summary>
        public static string Root { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>The host registers what a prefab holds; Load builds it once, as an asset.</summary>
        public static void RegisterPrefab(string path, Func<GameObject> builder)
        {
            prefabs[path] = builder;
            loaded.Remove(path + "|" + typeof(GameObject).FullName);
        }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = path + "|" + systemTypeInstance.FullName;
            Object found;
            if (loaded.TryGetValue(key, out found) && found) return found;
            found = Find(path, systemTypeInstance);
            if (found != null) { found.name = Path.GetFileName(path); loaded[key] = found; }
            return found;
        }

        static Object Find(string path, Type type)
        {
            string file = Path.Combine(Root, path.Replace('/', Path.DirectorySeparatorChar));
            if ((type == typeof(GameObject) || type == typeof(Object)) && prefabs.ContainsKey(path))
                return Engine.CreateAsset(prefabs[path]);
            if (type == typeof(Object) || type == typeof(TextAsset))
            {
                var text = textExtensions.Select(e => file + e).FirstOrDefault(File.Exists);
                if (text != null) return new TextAsset(File.ReadAllBytes(text));
                if (type == typeof(TextAsset)) return null;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                if (!File.Exists(file + ".json")) return null;
                var so = (ScriptableObject)Activator.CreateInstance(type, true);
                JsonFields.Read(File.ReadAllText(file + ".json"), so);
                ScriptableObject.live.Add(so);
                ScriptableObject.Wake(so);
                return so;
            }
            if (type == typeof(GameObject) || type == typeof(Object))
                return File.Exists(file + ".prefab") ? Engine.CreateAsset(() => new GameObject(Path.GetFileName(path))) : null;
            if (imageExtensions.Any(e => File.Exists(file + e)))
                return Placeholder(type);
            return null;
        }

        // Missing art: a blank object of the asked type.
        static Object Placeholder(Type type)
        {
            if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null) return null;
            return (Object)Activator.CreateInstance(type);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir).Select(f => Path.Combine(path, Path.GetFileNameWithoutExtension(f)).Replace('\\', '/'))
                .Distinct().Select(p => Load<T>(p)).Where(o => o != null).ToArray();
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
        public static ResourceRequest LoadAsync(string path, Type type) { return new ResourceRequest(Load(path, type)); }
        public static void UnloadAsset(Object assetToUnload) { }
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.TryFinish(); return op; }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; private set; }
        internal ResourceRequest(Object asset) { this.asset = asset; TryFinish(); }
    }
}
