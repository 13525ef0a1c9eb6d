// Stand-in for Unity's Time: scaled and unscaled frame times, the fixed step and the frame count.
namespace UnityEngine
{
    public static class Time
    {
        static float frame_delta;
        internal static bool in_fixed_step;

        /// <summary>
        /// Inside a fixed step this still gives the frame time, unlike Unity, which returns
        /// fixedTime there.
        /// </summary>
        public static float time { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1f;
        public static int frameCount { get; private set; }

        public static float deltaTime
        {
            get { return in_fixed_step ? fixedDeltaTime : frame_delta; }
        }

        internal static void BeginFrame(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            frame_delta = dt * timeScale;
            time += frame_delta;
        }

        internal static void Reset()
        {
            time = 0;
            unscaledDeltaTime = 0;
            frame_delta = 0;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            in_fixed_step = false;
        }
    }
}
