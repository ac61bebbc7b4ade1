// Stand-in for UnityEngine.Time: frame time driven by EngineLoop.Step with a fixed step, so runs repeat exactly.
namespace UnityEngine
{
    public static class Time
    {
        internal static double s_time;
        internal static double s_realtime;
        internal static float s_deltaTime;
        internal static float s_unscaledDeltaTime;
        internal static int s_frameCount;
        private static float s_timeScale = 1f;

        public static float time => (float)s_time;

        public static float deltaTime => s_deltaTime;

        public static float unscaledDeltaTime => s_unscaledDeltaTime;

        public static float realtimeSinceStartup => (float)s_realtime;

        /// <summary>
        /// This stub fixes the value at 0.02, while Unity derives it from Time.fixedDeltaTime,
        /// which a project can change.
        /// </summary>
        public static float fixedUnscaledDeltaTime => 0.02f;

        public static int frameCount => s_frameCount;

        public static float timeScale
        {
            get => s_timeScale;
            set => s_timeScale = value < 0f ? 0f : value;
        }

        internal static void Advance(float step)
        {
            s_frameCount++;
            s_unscaledDeltaTime = step;
            s_deltaTime = step * s_timeScale;
            s_time += s_deltaTime;
            s_realtime += step;
        }

        internal static void Clear()
        {
            s_time = 0;
            s_realtime = 0;
            s_deltaTime = 0f;
            s_unscaledDeltaTime = 0f;
            s_frameCount = 0;
            s_timeScale = 1f;
        }
    }
}
