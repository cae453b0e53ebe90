// Stand-in for UnityEngine.Time: a fixed step per frame (1/60 s) scaled by timeScale.
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// This is the raw deltaTime with no smoothing, unlike Unity, which averages it over recent
        /// frames.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        /// <summary>
        /// This advances by the same fixed step as the frames rather than by wall-clock time as in
        /// Unity, so a slow frame does not show here.
        /// </summary>
        public static float realtimeSinceStartup { get; private set; }
        public static float fixedTime { get { return time; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedUnscaledDeltaTime { get { return fixedDeltaTime; } }
        /// <summary>
        /// This value is stored but never caps deltaTime here, while Unity clamps deltaTime to it.
        /// </summary>
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
        public static int frameCount { get; private set; }
        public static float timeSinceLevelLoad { get { return time - levelLoaded; } }
        internal static float levelLoaded;

        static float scale = 1f;
        public static float timeScale
        {
            get { return scale; }
            set { scale = value < 0f ? 0f : value; }
        }

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            deltaTime = step * scale;
            time += deltaTime;
            unscaledTime += step;
            realtimeSinceStartup += step;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = levelLoaded = 0f;
            frameCount = 0;
            scale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}
