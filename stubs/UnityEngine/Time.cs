// Stand-in for the Unity engine's Time. Game time is simulated: every frame of the engine loop
// (Engine.Step) adds 1/60 s, scaled by timeScale for time/deltaTime and unscaled for the rest.
using System;

namespace UnityEngine
{
    public static class Time
    {
        public const float FrameSeconds = 1f / 60f;

        internal static double s_Time;
        internal static double s_UnscaledTime;
        internal static double s_Realtime;
        internal static float s_DeltaTime;
        internal static float s_UnscaledDeltaTime;
        internal static int s_FrameCount;
        static float s_TimeScale = 1f;

        public static float time { get { return (float)s_Time; } }
        public static float timeSinceLevelLoad { get { return (float)(s_Time - Engine.s_LevelLoadTime); } }
        public static float deltaTime { get { return s_DeltaTime; } }
        public static float smoothDeltaTime { get { return s_DeltaTime; } }
        public static float unscaledTime { get { return (float)s_UnscaledTime; } }
        public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get { return (float)s_Time; } }
        public static float realtimeSinceStartup { get { return (float)s_Realtime; } }
        public static int frameCount { get { return s_FrameCount; } }
        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = Math.Max(0f, value); }
        }

        internal static void Advance()
        {
            s_FrameCount++;
            s_UnscaledDeltaTime = FrameSeconds;
            s_DeltaTime = FrameSeconds * s_TimeScale;
            s_Time += (double)FrameSeconds * s_TimeScale;
            s_UnscaledTime += FrameSeconds;
            s_Realtime += FrameSeconds;
        }

        internal static void Reset()
        {
            s_Time = 0;
            s_UnscaledTime = 0;
            s_Realtime = 0;
            s_DeltaTime = 0f;
            s_UnscaledDeltaTime = 0f;
            s_FrameCount = 0;
            s_TimeScale = 1f;
        }
    }
}
