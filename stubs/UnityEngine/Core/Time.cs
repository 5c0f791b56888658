// Stand-in for the Unity engine API (not the engine): Time (advanced by Host.Step).
namespace UnityEngine
{
    public class Time
    {
        internal static double s_Time;
        internal static float s_DeltaTime;
        internal static int s_FrameCount;

        public static float time { get { return (float)s_Time; } }
        public static float deltaTime { get { return s_DeltaTime; } }
    }
}
