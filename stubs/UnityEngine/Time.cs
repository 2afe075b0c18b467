// Part of the engine stand-in (stubs/UnityEngine): stands in for UnityEngine.Time. EngineLoop.Step advances
// it; realtimeSinceStartup is simulated (the sum of the frames' unscaled deltas), so runs are deterministic.
namespace UnityEngine
{
    public static class Time
    {
        internal static double preciseTime, preciseRealtime;

        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float time { get { return (float)preciseTime; } }
        public static float realtimeSinceStartup { get { return (float)preciseRealtime; } }
        public static int frameCount { get; private set; }

        internal static void Advance(float unscaled)
        {
            unscaledDeltaTime = unscaled;
            deltaTime = unscaled * timeScale;
            preciseTime += deltaTime;
            preciseRealtime += unscaled;
            frameCount++;
        }

        internal static void Reset()
        {
            preciseTime = preciseRealtime = 0;
            deltaTime = unscaledDeltaTime = 0f;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}
