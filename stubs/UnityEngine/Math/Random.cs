// Stand-in for UnityEngine.Random: one shared pseudo-random generator.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static System.Random s_Generator = new System.Random();

        // Restarts the sequence from a seed, so a run can be repeated.
        public static void InitState(int seed)
        {
            s_Generator = new System.Random(seed);
        }

        // A float in 0..1, both ends included.
        public static float value
        {
            get { return (float)(s_Generator.Next(0, 16777217) / 16777216.0); }
        }

        // Min and max both included.
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        // Max excluded; when max is below min the result lies in (max, min].
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive == minInclusive)
            {
                return minInclusive;
            }
            if (maxExclusive > minInclusive)
            {
                return (int)(minInclusive + (long)(s_Generator.NextDouble() * ((long)maxExclusive - minInclusive)));
            }
            return (int)(minInclusive - (long)(s_Generator.NextDouble() * ((long)minInclusive - maxExclusive)));
        }

        [Obsolete("Use Random.Range instead")]
        public static float RandomRange(float min, float max)
        {
            return Range(min, max);
        }

        [Obsolete("Use Random.Range instead")]
        public static int RandomRange(int min, int max)
        {
            return Range(min, max);
        }
    }
}
