// Stand-in for the Unity engine API (not the engine): RaycastHit2D, the result of a Physics2D query.
namespace UnityEngine
{
    public struct RaycastHit2D
    {
        Collider2D m_Collider;
        float m_Distance;

        internal RaycastHit2D(Collider2D collider, float distance)
        {
            m_Collider = collider;
            m_Distance = distance;
        }

        public Collider2D collider { get { return m_Collider; } }
        public float distance { get { return m_Distance; } set { m_Distance = value; } }
        public Rigidbody2D rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
        // As in Unity: the transform of the collider's body when it has one, else of the collider.
        public Transform transform { get { return rigidbody != null ? rigidbody.transform : m_Collider != null ? m_Collider.transform : null; } }
    }
}
