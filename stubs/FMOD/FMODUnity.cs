// Stand-in for the FMOD for Unity integration (namespace FMODUnity): creates event instances and finds VCAs by path.
using System;
using System.Collections.Generic;
using FMOD;
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
    public class EventNotFoundException : Exception
    {
        public EventNotFoundException(string path) : base("FMOD Studio event not found '" + path + "'")
        {
        }
    }

    public class VCANotFoundException : Exception
    {
        public VCANotFoundException(string path) : base("FMOD Studio VCA not found '" + path + "'")
        {
        }
    }

    public class RuntimeManager : MonoBehaviour
    {
        private static readonly Dictionary<string, VCA> vcas = new Dictionary<string, VCA>();

        // No banks are loaded here, so every event path names an event; an empty one names none.
        public static EventInstance CreateInstance(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new EventNotFoundException(path);
            }
            return EventInstance.Create(path);
        }

        public static VCA GetVCA(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new VCANotFoundException(path);
            }
            VCA vca;
            // Any non-empty path gives a VCA here, made on first request and reused after that;
            // FMOD for Unity throws VCANotFoundException for a path that no loaded bank defines.
            if (!vcas.TryGetValue(path, out vca))
            {
                vca = VCA.Create(path);
                vcas[path] = vca;
            }
            return vca;
        }
    }

    public static class RuntimeUtils
    {
        public static ATTRIBUTES_3D To3DAttributes(this GameObject go)
        {
            Transform t = go.transform;
            ATTRIBUTES_3D attributes = new ATTRIBUTES_3D();
            attributes.position = ToFMODVector(t.position);
            attributes.forward = ToFMODVector(t.forward);
            attributes.up = ToFMODVector(t.up);
            return attributes;
        }

        private static VECTOR ToFMODVector(Vector3 vec)
        {
            VECTOR result;
            result.x = vec.x;
            result.y = vec.y;
            result.z = vec.z;
            return result;
        }
    }
}
