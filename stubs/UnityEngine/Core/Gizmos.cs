// Stand-in for the Unity engine API (not the engine): Gizmos (draws nothing), GUIStyle, GUIStyleState.
using System;

namespace UnityEngine
{
    public sealed class Gizmos
    {
        public static Color color { get; set; } = new Color(1f, 1f, 1f, 1f);

        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    [Serializable]
    public sealed class GUIStyle
    {
        GUIStyleState m_Normal = new GUIStyleState();

        public GUIStyle() { }

        public GUIStyleState normal { get { return m_Normal; } set { m_Normal = value; } }
    }

    [Serializable]
    public sealed class GUIStyleState
    {
        public Color textColor { get; set; }
    }
}
