// Stand-in for the Unity engine API (not the engine): Time (advanced by Host.Step).
namespace UnityEngine
{
    public class Time
    {
        internal static double s_Time;
        internal static float s_DeltaTime;
        internal static int s_FrameCount;
        static float s_FixedDeltaTime = 0.02f;

        public static float time { get { return (float)s_Time; } }
        public static float deltaTime { get { return s_DeltaTime; } }
        public static int frameCount { get { return s_FrameCount; } }
        public static float fixedDeltaTime { get { return s_FixedDeltaTime; } set { s_FixedDeltaTime = value; } }
    }
}
