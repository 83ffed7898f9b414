// Stand-in for Unity's engine part: Time, simulated so runs repeat exactly (each frame lasts 1/captureFramerate s).
namespace UnityEngine
{
    public static class Time
    {
        static float delta, unscaled;
        static bool inFixed;
        internal static float fixedAccumulator;

        public static float time { get; private set; }
        public static float deltaTime { get { return inFixed ? fixedDeltaTime : delta; } }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        public static int captureFramerate { get; set; } = 30;

        internal static void Advance()
        {
            frameCount++;
            unscaled = 1f / (captureFramerate > 0 ? captureFramerate : 30);
            delta = unscaled * timeScale;
            time += delta;
            // Each frame adds the fixed step rather than elapsed wall-clock time, unlike Unity,
            // where this is real time.
            realtimeSinceStartup += unscaled;
            timeSinceLevelLoad += unscaled;
            fixedAccumulator += delta;
        }
        internal static void BeginFixed() { inFixed = true; }
        internal static void EndFixed() { inFixed = false; }
        internal static void ResetAll()
        {
            time = delta = unscaled = realtimeSinceStartup = timeSinceLevelLoad = fixedAccumulator = 0;
            timeScale = 1; fixedDeltaTime = 0.02f; frameCount = 0; captureFramerate = 30; inFixed = false;
        }
    }
}
