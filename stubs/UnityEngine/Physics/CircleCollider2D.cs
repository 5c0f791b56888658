// Stand-in for the Unity engine API (not the engine): CircleCollider2D (radius scaled by the larger of x/y lossyScale).
namespace UnityEngine
{
    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        Vector2 Center { get { return ToWorld(Vector2.zero); } }

        float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
            }
        }

        internal override Bounds WorldBounds()
        {
            float r = WorldRadius;
            return new Bounds(Center, new Vector3(r * 2f, r * 2f, 0f));
        }

        internal override bool Contains(Vector2 point)
        {
            float r = WorldRadius;
            return (point - Center).sqrMagnitude <= r * r;
        }

        internal override bool RayCross(Vector2 origin, Vector2 direction, float maxDistance, out float distance)
        {
            float r = WorldRadius;
            Vector2 oc = origin - Center;
            float b = Vector2.Dot(oc, direction), c = oc.sqrMagnitude - r * r;
            float disc = b * b - c;
            distance = disc < 0f ? -1f : -b - Mathf.Sqrt(disc);
            return distance >= 0f && distance <= maxDistance;
        }
    }
}
