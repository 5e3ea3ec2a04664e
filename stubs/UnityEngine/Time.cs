// Stand-in for Unity's engine (UnityEngine.Time): the clock, advanced by EngineLoop.RunFrame; the real time since the start
// on the wall clock.
namespace UnityEngine
{
    public static class Time
    {
        static float levelLoadTime;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew(); // the wall clock since the start
        public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
        public static float timeSinceLevelLoad => time - levelLoadTime;
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            unscaledTime += dt;
        }
        internal static void LevelLoaded() => levelLoadTime = time;
        internal static void ResetClock()
        {
            levelLoadTime = deltaTime = unscaledDeltaTime = time = unscaledTime = 0f;
            frameCount = 0;
            timeScale = 1f;
            clock.Restart();
        }
    }
}
