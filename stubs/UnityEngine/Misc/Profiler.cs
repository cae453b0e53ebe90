// Stand-in for UnityEngine.Profiling.Profiler: named samples nest; nothing is measured or shown.
using System.Collections.Generic;

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        private static readonly Stack<string> s_Samples = new Stack<string>();

        /// <summary>
        /// Unity compiles calls to BeginSample and EndSample only when ENABLE_PROFILER is defined,
        /// but this stub always runs them.
        /// </summary>
        public static void BeginSample(string name)
        {
            s_Samples.Push(name);
        }

        public static void EndSample()
        {
            if (s_Samples.Count == 0)
            {
                Debug.LogError("Non matching Profiler.EndSample (BeginSample and EndSample count must match)");
                return;
            }
            s_Samples.Pop();
        }
    }
}
