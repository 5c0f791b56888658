// Stand-in for the Unity engine API (not the engine): BoxCollider2D.
namespace UnityEngine
{
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1f, 1f);

        Vector2[] Corners()
        {
            float hx = size.x * 0.5f, hy = size.y * 0.5f;
            return new[] { ToWorld(new Vector2(-hx, -hy)), ToWorld(new Vector2(hx, -hy)), ToWorld(new Vector2(hx, hy)), ToWorld(new Vector2(-hx, hy)) };
        }

        internal override Bounds WorldBounds() { return BoundsOf(Corners()); }

        internal override bool Contains(Vector2 point)
        {
            Vector3 local = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
            return Mathf.Abs(local.x - offset.x) <= size.x * 0.5f && Mathf.Abs(local.y - offset.y) <= size.y * 0.5f;
        }

        internal override bool RayCross(Vector2 origin, Vector2 direction, float maxDistance, out float distance)
        {
            return RayCrossSegments(Corners(), true, origin, direction, maxDistance, out distance);
        }
    }
}
