// Stand-in for the Unity engine's Time, on a fixed simulated frame of 1/30 s.
namespace UnityEngine
{
    public static class Time
    {
        static float scale = 1f;

        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get { return Engine.FrameStep; } }
        public static float time { get; private set; }
        public static float fixedTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get { return scale; } set { scale = Mathf.Max(0f, value); } }

        internal static void Reset()
        {
            scale = 1f; deltaTime = 0f; time = 0f; fixedTime = 0f; realtimeSinceStartup = 0f; frameCount = 0;
        }

        internal static void Advance()
        {
            frameCount++;
            // Counts simulated frames here, not wall-clock time as in Unity.
            realtimeSinceStartup += Engine.FrameStep;
            deltaTime = Engine.FrameStep * scale;
            time += deltaTime;
        }
    }
}
