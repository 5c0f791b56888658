// Stand-in for the Unity engine API (not the engine): EdgeCollider2D (an open line with no inside).
namespace UnityEngine
{
    public class EdgeCollider2D : Collider2D
    {
        Vector2[] m_Points = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };

        Vector2[] WorldPoints()
        {
            Vector2[] w = new Vector2[m_Points.Length];
            for (int i = 0; i < w.Length; i++) w[i] = ToWorld(m_Points[i]);
            return w;
        }

        internal override Bounds WorldBounds() { return BoundsOf(WorldPoints()); }

        internal override bool RayCross(Vector2 origin, Vector2 direction, float maxDistance, out float distance)
        {
            return RayCrossSegments(WorldPoints(), false, origin, direction, maxDistance, out distance);
        }
    }
}
