// Stand-in for UnityEngine.PlayerPrefs: a key-value store kept in a file beside the build; Save writes it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string path = Path.Combine(AppContext.BaseDirectory, "prefs.txt");

        /// <summary>The file the store is kept in; setting it drops what is in memory and reads that file.</summary>
        public static string FilePath
        {
            get { return path; }
            set { path = value; values = null; }
        }

        static Dictionary<string, object> Store
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (!File.Exists(path)) return values;
                foreach (var line in File.ReadAllLines(path))
                {
                    var parts = line.Split(new[] { '\t' }, 3);
                    if (parts.Length < 3) continue;
                    string key = Uri.UnescapeDataString(parts[1]), raw = Uri.UnescapeDataString(parts[2]);
                    if (parts[0] == "i") values[key] = int.Parse(raw, CultureInfo.InvariantCulture);
                    else if (parts[0] == "f") values[key] = float.Parse(raw, CultureInfo.InvariantCulture);
                    else values[key] = raw;
                }
                return values;
            }
        }

        /// <summary>
        /// Values reach the file only when Save is called. Unity also writes PlayerPrefs by itself
        /// when the application quits.
        /// </summary>
        public static void Save()
        {
            var lines = Store.Select(kv => (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t"
                + Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture)));
            File.WriteAllLines(path, lines);
        }

        public static void SetInt(string key, int value) { Store[key] = value; }
        public static void SetFloat(string key, float value) { Store[key] = value; }
        public static void SetString(string key, string value) { Store[key] = value ?? ""; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { object v; return Store.TryGetValue(key, out v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { object v; return Store.TryGetValue(key, out v) && v is float f ? f : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { object v; return Store.TryGetValue(key, out v) && v is string s ? s : defaultValue; }
        public static bool HasKey(string key) { return Store.ContainsKey(key); }
        public static void DeleteKey(string key) { Store.Remove(key); }
        public static void DeleteAll() { Store.Clear(); }
    }
}
