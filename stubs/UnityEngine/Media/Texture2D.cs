// Stand-in for the Unity engine API (not the engine): Texture2D (a size only; no pixels).
namespace UnityEngine
{
    public class Texture2D : Object
    {
        int m_Width, m_Height;

        public Texture2D(int width, int height)
        {
            m_Width = width;
            m_Height = height;
        }
    }
}
