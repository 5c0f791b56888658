// Stand-in for the Unity engine API (not the engine): Screen (1920 x 1080).
namespace UnityEngine
{
    public sealed class Screen
    {
        internal const int DefaultWidth = 1920, DefaultHeight = 1080;
        internal static int s_Width = DefaultWidth, s_Height = DefaultHeight;

        public static int width { get { return s_Width; } }
        public static int height { get { return s_Height; } }
    }
}
