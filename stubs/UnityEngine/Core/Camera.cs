// Stand-in for the Unity engine API (not the engine): Camera (orthographic, unrotated, looking along +z; draws nothing).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        internal static readonly List<Camera> s_All = new List<Camera>();

        float m_OrthographicSize = 5f;
        float m_Aspect = -1f; // below 0: the screen's

        public Camera() { s_All.Add(this); }

        // The first enabled camera on an active object.
        public static Camera main
        {
            // Unity returns the first enabled camera tagged MainCamera. This stub checks no tag,
            // so it returns the earliest created enabled camera on an active object.
            get
            {
                s_All.RemoveAll(c => c.m_Destroyed);
                foreach (Camera c in s_All)
                    if (c.enabled && c.gameObject != null && c.gameObject.activeInHierarchy) return c;
                return null;
            }
        }

        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public float aspect { get { return m_Aspect >= 0f ? m_Aspect : (float)Screen.width / Screen.height; } set { m_Aspect = value; } }
        /// <summary>
        /// This stub always uses the full screen, whereas Unity follows the camera's viewport rect.
        /// </summary>
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            return new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z);
        }

        // Viewport z is the distance in front of the camera, as in Unity.
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float h = m_OrthographicSize, w = h * aspect;
            return new Vector3(c.x + (position.x * 2f - 1f) * w, c.y + (position.y * 2f - 1f) * h, c.z + position.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float h = m_OrthographicSize, w = h * aspect;
            return new Vector3(((position.x - c.x) / w + 1f) * 0.5f, ((position.y - c.y) / h + 1f) * 0.5f, position.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
    }
}
