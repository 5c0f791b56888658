// Stand-in for the Unity engine API (not the engine): Sprite (a rectangle of a texture with a pivot, sized in world units).
namespace UnityEngine
{
    public class Sprite : Object
    {
        Rect m_Rect;
        Vector2 m_Pivot;
        float m_PixelsPerUnit;

        Sprite() { }

        // pivot is normalized (0..1) as in Unity's Sprite.Create.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            Sprite s = new Sprite();
            s.m_Rect = rect;
            s.m_Pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            s.m_PixelsPerUnit = pixelsPerUnit;
            return s;
        }

        // Local bounds in world units, relative to the pivot.
        public Bounds bounds
        {
            get
            {
                Vector3 size = new Vector3(m_Rect.width / m_PixelsPerUnit, m_Rect.height / m_PixelsPerUnit, 0f);
                Vector3 center = new Vector3((m_Rect.width * 0.5f - m_Pivot.x) / m_PixelsPerUnit,
                                             (m_Rect.height * 0.5f - m_Pivot.y) / m_PixelsPerUnit, 0f);
                return new Bounds(center, size);
            }
        }
    }
}
