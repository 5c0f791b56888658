// Stand-in for the Unity engine API (not the engine): Input (mouse button 0, mouse position, tilt; set through Host).
namespace UnityEngine
{
    public class Input
    {
        internal static Vector3 s_MousePosition;
        internal static Vector3 s_Acceleration;
        internal static bool s_RequestedButton;
        static bool s_Button, s_ButtonDown, s_ButtonUp;

        public static Vector3 mousePosition { get { return s_MousePosition; } }
        public static Vector3 acceleration { get { return s_Acceleration; } }

        public static bool GetMouseButton(int button) { return button == 0 && s_Button; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_ButtonDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && s_ButtonUp; }

        // The button state is read once at the start of each frame.
        internal static void BeginFrame()
        {
            s_ButtonDown = s_RequestedButton && !s_Button;
            s_ButtonUp = !s_RequestedButton && s_Button;
            s_Button = s_RequestedButton;
        }

        internal static void Clear()
        {
            s_MousePosition = new Vector3(0f, 0f, 0f);
            s_Acceleration = new Vector3(0f, 0f, 0f);
            s_RequestedButton = s_Button = s_ButtonDown = s_ButtonUp = false;
        }
    }
}
