// Stand-in for the asset deserializer: fills an object's serialized fields from JSON (a ScriptableObject
// description shipped as <path>.json). Fields missing from the JSON get Unity's defaults.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine
{
    internal static class JsonFields
    {
        internal static void Read(string json, object target)
        {
            using (var doc = JsonDocument.Parse(json, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
                Fill(doc.RootElement, target);
        }

        static void Fill(JsonElement e, object target)
        {
            foreach (var f in SerializedFields.Of(target.GetType()))
            {
                JsonElement v;
                if (e.ValueKind == JsonValueKind.Object && e.TryGetProperty(f.Name, out v)) f.SetValue(target, Value(v, f.FieldType));
                else if (f.GetValue(target) == null) f.SetValue(target, Default(f.FieldType));
            }
        }

        static object Default(Type t)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            if (typeof(Object).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t.GetConstructor(Type.EmptyTypes) == null) return null;
            var o = Activator.CreateInstance(t);
            Fill(default(JsonElement), o);
            return o;
        }

        static object Value(JsonElement v, Type t)
        {
            if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString()) : Enum.ToObject(t, v.GetInt64());
            if (t == typeof(bool)) return v.ValueKind == JsonValueKind.True || (v.ValueKind == JsonValueKind.Number && v.GetInt32() != 0);
            if (t.IsPrimitive) return Convert.ChangeType(v.GetDouble(), t);
            // An object reference is read as a Resources path string and loaded. Unity's
            // serializer refers to assets by file and object ids instead.
            if (typeof(Object).IsAssignableFrom(t)) return v.ValueKind == JsonValueKind.String ? Resources.Load(v.GetString(), t) : null;
            if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
            {
                var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(et));
                foreach (var item in v.EnumerateArray()) list.Add(Value(item, et));
                if (!t.IsArray) return list;
                var arr = Array.CreateInstance(et, list.Count);
                list.CopyTo(arr, 0);
                return arr;
            }
            object o = Activator.CreateInstance(t, true);
            if (t.IsValueType)
            {
                foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
                {
                    JsonElement fv;
                    if (v.TryGetProperty(f.Name, out fv)) f.SetValue(o, Value(fv, f.FieldType));
                }
                return o;
            }
            Fill(v, o);
            return o;
        }
    }
}
