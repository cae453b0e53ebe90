// Stand-in for Unity's serializer: the values a scene object's serialized fields get when it is loaded, and the copy
// of serialized fields that Instantiate makes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class SerializedFields
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly engine = typeof(Object).Assembly;

        internal static bool IsEngineType(Type t) { return t.Assembly == engine; }

        // The fields Unity serializes: public or [SerializeField], not static, readonly or [NonSerialized].
        internal static IEnumerable<FieldInfo> Of(Type type)
        {
            for (var t = type; t != null && t != typeof(object) && !IsEngineType(t); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.GetCustomAttributes(true).Any(a => a.GetType().Name == "SerializeField"))
                        && Serializable(f.FieldType))
                        yield return f;
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsGenericTypeDefinition) return false;
            if (t.IsValueType) return true;
            return t.IsSerializable || (IsEngineType(t) && t.GetConstructor(Type.EmptyTypes) != null);
        }

        /// <summary>Gives null serialized fields what the deserializer would: empty strings, arrays and lists,
        /// constructed [Serializable] classes, and blank placeholders for engine components, GameObjects and assets.</summary>
        internal static void Fill(Component c) { Fill(c, c.gameObject, 0); }

        static void Fill(object target, GameObject owner, int depth)
        {
            // Nesting stops after depth 7 here (eight levels), while Unity's serializer allows ten
            // levels.
            if (depth > 7) return;
            foreach (var f in Of(target.GetType()))
            {
                if (f.GetValue(target) != null && !(f.GetValue(target) is Object o && !o)) continue;
                var v = Default(f.FieldType, f.Name, owner, depth);
                if (v != null) f.SetValue(target, v);
            }
        }

        static object Default(Type t, string name, GameObject owner, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            // An unassigned GameObject or engine component reference gets a new child object here,
            // while Unity leaves the reference null.
            if (t == typeof(GameObject)) return Placeholder(name, owner, null).gameObject;
            if (typeof(Component).IsAssignableFrom(t)) return IsEngineType(t) && !t.IsAbstract ? Placeholder(name, owner, t) : null;
            if (typeof(ScriptableObject).IsAssignableFrom(t))
            {
                if (t.IsAbstract) return null;
                // An unassigned ScriptableObject field gets a fresh instance here, while Unity
                // leaves it null.
                var so = ScriptableObject.CreateInstance(t);
                Fill(so, owner, depth + 1);
                return so;
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                // An engine asset (a clip, sprite, material, controller...): a blank placeholder (missing art).
                if (!IsEngineType(t) || t.IsAbstract || t.GetConstructor(Type.EmptyTypes) == null) return null;
                var asset = (Object)Activator.CreateInstance(t);
                asset.name = name;
                return asset;
            }
            if (t.IsValueType || t.IsAbstract) return null;
            if (!t.IsSerializable && !IsEngineType(t)) return null;
            if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
            var v = Activator.CreateInstance(t, true);
            Fill(v, owner, depth + 1);
            return v;
        }

        // A blank child object standing for what the scene would have referenced (missing art).
        static Component Placeholder(string name, GameObject owner, Type component)
        {
            var go = new GameObject(name);
            if (owner != null) go.transform.SetParent(owner.transform, false);
            return component == null || component == typeof(Transform) ? go.transform : go.AddComponent(component);
        }

        /// <summary>Copies the serialized state of src into dst (Instantiate), pointing references inside the
        /// cloned hierarchy at their clones.</summary>
        internal static void Copy(Component src, Component dst, Dictionary<Object, Object> map)
        {
            if (src is Behaviour sb) ((Behaviour)dst).SetEnabledRaw(sb.enabled);
            CopyFields(src, dst, map, 0);
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            var type = src.GetType();
            IEnumerable<FieldInfo> fields = Of(type);
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                if (IsEngineType(t) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform))
                    fields = fields.Concat(t.GetFields(Fields).Where(f => !f.IsInitOnly));
            foreach (var f in fields) f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum || v is Delegate) return v;
            if (v is Object o) { Object m; return map.TryGetValue(o, out m) ? m : o; }
            if (v.GetType().IsValueType || depth > 7) return v;
            if (v is Array a)
            {
                var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (v is IList list && v.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (var item in list) copy.Add(CopyValue(item, map, depth + 1));
                return copy;
            }
            if (v is IDictionary dict && v.GetType().IsGenericType)
            {
                var copy = (IDictionary)Activator.CreateInstance(v.GetType());
                foreach (DictionaryEntry e in dict) copy[e.Key] = CopyValue(e.Value, map, depth + 1);
                return copy;
            }
            if (!(v.GetType().IsSerializable || IsEngineType(v.GetType()))) return v;
            // As the engine's deserializer, a class without a parameterless constructor is made without one.
            var ctor = v.GetType().GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            var obj = ctor != null ? ctor.Invoke(null) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(v.GetType());
            CopyFields(v, obj, map, depth + 1);
            return obj;
        }

        /// <summary>Instantiate of an asset that is not a GameObject (a ScriptableObject, a material...).</summary>
        internal static Object CopyObject(Object original)
        {
            var copy = (Object)Activator.CreateInstance(original.GetType(), true);
            copy.name = original.name + "(Clone)";
            CopyFields(original, copy, new Dictionary<Object, Object>(), 0);
            if (copy is ScriptableObject so) ScriptableObject.live.Add(so);
            return copy;
        }
    }
}
