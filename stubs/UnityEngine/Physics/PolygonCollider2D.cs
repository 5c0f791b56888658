// Stand-in for the Unity engine API (not the engine): PolygonCollider2D (closed paths; a path inside another is a hole).
using System.Collections.Generic;

namespace UnityEngine
{
    public class PolygonCollider2D : Collider2D
    {
        /// <summary>
        /// With no pathCount setter this collider keeps exactly one path, whereas Unity's
        /// PolygonCollider2D lets pathCount add more.
        /// </summary>
        Vector2[][] m_Paths = { new Vector2[0] };

        public Vector2[] points { get { return GetPath(0); } set { SetPath(0, value); } }

        public Vector2[] GetPath(int index) { return (Vector2[])m_Paths[index].Clone(); }

        public void SetPath(int index, Vector2[] points) { m_Paths[index] = (Vector2[])points.Clone(); }

        List<IList<Vector2>> WorldPaths()
        {
            List<IList<Vector2>> paths = new List<IList<Vector2>>();
            foreach (Vector2[] path in m_Paths)
            {
                Vector2[] w = new Vector2[path.Length];
                for (int i = 0; i < path.Length; i++) w[i] = ToWorld(path[i]);
                paths.Add(w);
            }
            return paths;
        }

        internal override Bounds WorldBounds()
        {
            List<Vector2> all = new List<Vector2>();
            foreach (IList<Vector2> path in WorldPaths()) all.AddRange(path);
            return all.Count > 0 ? BoundsOf(all) : base.WorldBounds();
        }

        internal override bool Contains(Vector2 point) { return InsidePaths(WorldPaths(), point); }

        internal override bool RayCross(Vector2 origin, Vector2 direction, float maxDistance, out float distance)
        {
            distance = float.PositiveInfinity;
            foreach (IList<Vector2> path in WorldPaths())
            {
                float d;
                if (RayCrossSegments(path, true, origin, direction, maxDistance, out d) && d < distance) distance = d;
            }
            return !float.IsPositiveInfinity(distance);
        }
    }
}
