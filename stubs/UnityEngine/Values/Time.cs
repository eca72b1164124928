// Stand-in for UnityEngine's Time: the game clock, advanced by the frame loop.
namespace UnityEngine
{
    public static class Time
    {
        private static double _time;
        private static double _unscaledTime;
        private static double _realtime;

        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time => (float)_time;
        public static float unscaledTime => (float)_unscaledTime;
        /// <summary>
        /// Moves only by the seconds given to Advance and Pass, unlike Unity, which reads the real
        /// clock.
        /// </summary>
        public static float realtimeSinceStartup => (float)_realtime;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;

        internal static void Advance(float dt)
        {
            deltaTime = dt * timeScale;
            unscaledDeltaTime = dt;
            _time += deltaTime;
            _unscaledTime += dt;
            _realtime += dt;
            frameCount++;
        }

        // Time away from the frame loop: the real-time clocks go on and no frame runs.
        internal static void Pass(float seconds)
        {
            _unscaledTime += seconds;
            _realtime += seconds;
        }

        internal static void Reset()
        {
            _time = 0;
            _unscaledTime = 0;
            _realtime = 0;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            timeScale = 1f;
            frameCount = 0;
            fixedDeltaTime = 0.02f;
        }
    }
}
