/*
 * Maps shader property names to Unity integer property IDs, calling Shader.PropertyToID once per
 * distinct name and answering repeats from a static cache.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Ellerel.Animation.CustomStructure
{
    public class ShaderIds
    {
        private static IDictionary<string, int> Cache = new Dictionary<string, int>();

        public static int GetId(string name)
        {
            if (Cache.ContainsKey(name) == false)
            {
                Cache.Add(name, Shader.PropertyToID(name));
            }
            return Cache[name];
        }
    }
}
