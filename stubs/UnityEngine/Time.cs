// Stand-in for UnityEngine.Time: simulated time on a fixed step (EngineHost.FrameTime), so runs repeat.
namespace UnityEngine
{
    public static class Time
    {
        static float scaledTime, realTime, frameDelta, levelLoadTime;
        static int frames;
        static float scale = 1f;
        internal static bool inFixedStep;

        public static float time { get { return scaledTime; } }
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }
        public static float realtimeSinceStartup { get { return realTime; } }
        public static float timeSinceLevelLoad { get { return scaledTime - levelLoadTime; } }
        public static int frameCount { get { return frames; } }
        /// <summary>
        /// Unity's fixedDeltaTime is a public property that can be set and starts at 0.02; here it
        /// is an internal constant, so the fixed step cannot change.
        /// </summary>
        internal const float fixedDeltaTime = 0.02f;
        public static int captureFramerate { get; set; }

        public static float timeScale
        {
            get { return scale; }
            set { scale = value < 0f ? 0f : value; }
        }

        internal static void BeginFrame(float step)
        {
            if (captureFramerate > 0) step = 1f / captureFramerate;
            frames++;
            realTime += step;
            frameDelta = step * scale;
            scaledTime += frameDelta;
        }

        internal static void LevelLoaded()
        {
            levelLoadTime = scaledTime;
        }

        internal static void Reset()
        {
            scaledTime = realTime = frameDelta = levelLoadTime = 0f;
            frames = 0;
            scale = 1f;
            captureFramerate = 0;
        }
    }
}
