// Stand-in for the Unity engine API (not the engine): SpriteRenderer (draws nothing; its bounds come from the sprite).
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        Sprite m_Sprite;
        Color m_Color = Color.white;
        bool m_FlipX;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
        public bool flipX { get { return m_FlipX; } set { m_FlipX = value; } }

        internal override Bounds GetWorldBounds()
        {
            if (m_Sprite == null) return base.GetWorldBounds();
            Bounds local = m_Sprite.bounds;
            Vector3 c = local.center, e = local.extents;
            float cx = m_FlipX ? -c.x : c.x, cy = c.y;
            Bounds world = new Bounds(transform.TransformPoint(new Vector3(cx - e.x, cy - e.y, c.z)), Vector3.zero);
            world.Encapsulate(transform.TransformPoint(new Vector3(cx + e.x, cy - e.y, c.z)));
            world.Encapsulate(transform.TransformPoint(new Vector3(cx - e.x, cy + e.y, c.z)));
            world.Encapsulate(transform.TransformPoint(new Vector3(cx + e.x, cy + e.y, c.z)));
            return world;
        }
    }
}
