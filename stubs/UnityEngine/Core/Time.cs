// Stand-in for the Unity engine's API: UnityEngine.Time (each frame is a fixed 1/60 s step; scaled clocks times timeScale).
namespace UnityEngine
{
    public static class Time
    {
        internal const float Step = 1f / 60f;

        internal static double timeValue;
        internal static double unscaledTimeValue;
        internal static double levelLoadTime;
        internal static float deltaTimeValue;
        internal static float fixedDeltaTimeValue = Step;
        internal static float timeScaleValue = 1f;
        internal static int frameCountValue;
        internal static bool inFixedStep;

        internal static void BeginFrame()
        {
            frameCountValue++;
            deltaTimeValue = Step * timeScaleValue;
            timeValue += deltaTimeValue;
            unscaledTimeValue += Step;
        }

        internal static void LevelLoaded() { levelLoadTime = timeValue; }

        internal static void Reset()
        {
            timeValue = unscaledTimeValue = levelLoadTime = 0;
            deltaTimeValue = 0f;
            fixedDeltaTimeValue = Step;
            timeScaleValue = 1f;
            frameCountValue = 0;
            inFixedStep = false;
        }

        /// <summary>The scaled length of this frame (of the fixed step inside FixedUpdate).</summary>
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTimeValue : deltaTimeValue; } }
        public static float time { get { return (float)timeValue; } }
        public static float timeSinceLevelLoad { get { return (float)(timeValue - levelLoadTime); } }
        public static float unscaledDeltaTime { get { return frameCountValue == 0 ? 0f : Step; } }
        /// <summary>
        /// This clock moves only at BeginFrame, by one fixed step, so it stays put within a frame;
        /// Unity reads the real clock, which also moves during a frame.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)unscaledTimeValue; } }
        public static int frameCount { get { return frameCountValue; } }

        public static float timeScale
        {
            get { return timeScaleValue; }
            set { timeScaleValue = value < 0f ? 0f : value; }
        }
    }
}
