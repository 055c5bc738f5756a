// Stand-in for the Unity engine's Time. Game time is simulated: every frame of the engine loop
// (Engine.Step) adds 1/60 s.
namespace UnityEngine
{
    public static class Time
    {
        public const float FrameSeconds = 1f / 60f;

        internal static double s_Time;
        internal static double s_Realtime;
        internal static float s_DeltaTime;
        internal static float s_UnscaledDeltaTime;
        internal static int s_FrameCount;

        public static float time { get { return (float)s_Time; } }
        public static float deltaTime { get { return s_DeltaTime; } }
        /// <summary>
        /// This is not smoothed, unlike Unity; it is just the fixed step.
        /// </summary>
        public static float smoothDeltaTime { get { return s_DeltaTime; } }
        public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>
        /// This counts simulated frames, not wall-clock time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)s_Realtime; } }
        public static int frameCount { get { return s_FrameCount; } }

        internal static void Advance()
        {
            s_FrameCount++;
            s_UnscaledDeltaTime = FrameSeconds;
            s_DeltaTime = FrameSeconds;
            s_Time += FrameSeconds;
            s_Realtime += FrameSeconds;
        }

        internal static void Reset()
        {
            s_Time = 0;
            s_Realtime = 0;
            s_DeltaTime = 0f;
            s_UnscaledDeltaTime = 0f;
            s_FrameCount = 0;
        }
    }
}
