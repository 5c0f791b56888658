// Stand-in for the Unity engine API (not the engine): Collider2D, the base of the 2D colliders.
// Shapes live in the object's local space and are taken to world space through its Transform.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

        // Empty while the collider is disabled or its object inactive, as in Unity.
        public Bounds bounds
        {
            get
            {
                if (!IsLive) return new Bounds();
                Bounds b = WorldBounds();
                b.center = new Vector3(b.center.x, b.center.y, transform.position.z);
                return b;
            }
        }

        public bool OverlapPoint(Vector2 point) { return IsLive && Contains(point); }

        internal bool IsLive { get { return enabled && gameObject.activeInHierarchy; } }

        internal Vector2 ToWorld(Vector2 local)
        {
            return transform.TransformPoint(new Vector3(local.x + offset.x, local.y + offset.y, 0f));
        }

        internal virtual Bounds WorldBounds() { return new Bounds(transform.position, Vector3.zero); }
        internal virtual bool Contains(Vector2 point) { return false; }

        // Distance along the ray (direction normalized) to where it first crosses the outline, if within maxDistance.
        internal virtual bool RayCross(Vector2 origin, Vector2 direction, float maxDistance, out float distance)
        {
            distance = 0f;
            return false;
        }

        internal static Bounds BoundsOf(IEnumerable<Vector2> points)
        {
            bool first = true;
            Bounds b = new Bounds();
            foreach (Vector2 p in points)
            {
                if (first) b = new Bounds(p, Vector3.zero);
                else b.Encapsulate(p);
                first = false;
            }
            return b;
        }

        internal static bool RayCrossSegments(IList<Vector2> points, bool closed, Vector2 origin, Vector2 direction,
            float maxDistance, out float distance)
        {
            distance = float.PositiveInfinity;
            int count = closed ? points.Count : points.Count - 1;
            for (int i = 0; i < count; i++)
            {
                Vector2 a = points[i], e = points[(i + 1) % points.Count] - a;
                float denom = Cross(direction, e);
                if (denom == 0f) continue;
                Vector2 ao = a - origin;
                float t = Cross(ao, e) / denom, u = Cross(ao, direction) / denom;
                if (t >= 0f && t <= maxDistance && u >= 0f && u <= 1f && t < distance) distance = t;
            }
            return !float.IsPositiveInfinity(distance);
        }

        // Even-odd rule, so a path inside another is a hole.
        internal static bool InsidePaths(IEnumerable<IList<Vector2>> paths, Vector2 p)
        {
            bool inside = false;
            foreach (IList<Vector2> path in paths)
            {
                for (int i = 0, j = path.Count - 1; i < path.Count; j = i++)
                {
                    Vector2 a = path[i], b = path[j];
                    if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x) inside = !inside;
                }
            }
            return inside;
        }

        static float Cross(Vector2 a, Vector2 b) { return a.x * b.y - a.y * b.x; }
    }
}
