// Stand-in for UnityEngine.ScriptableObject and TextAsset: data assets.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        internal static readonly List<ScriptableObject> live = new List<ScriptableObject>();

        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(string className)
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                var t = asm.GetType(className);
                if (t != null) return CreateInstance(t);
            }
            return null;
        }
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            live.Add(so);
            Wake(so);
            return so;
        }

        internal static void Wake(ScriptableObject so)
        {
            Engine.CallScript(so, "Awake");
            Engine.CallScript(so, "OnEnable");
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text
        {
            get
            {
                int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, skip, data.Length - skip);
            }
        }
        /// <summary>
        /// Returns the stored array itself, so writing into it also changes what text returns;
        /// Unity gives back a new copy on each read.
        /// </summary>
        public byte[] bytes { get { return data; } }
        public override string ToString() { return text; }
    }
}
