// Stand-in for the Unity engine API (not the engine): AnimatorStateInfo.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        readonly string m_Name;
        readonly float m_Length;
        readonly float m_NormalizedTime;

        internal AnimatorStateInfo(string name, float length, float normalizedTime)
        {
            m_Name = name;
            m_Length = length;
            m_NormalizedTime = normalizedTime;
        }

        public float length { get { return m_Length; } }

        // Accepts the state name alone or with its layer ("Base Layer.Idle").
        public bool IsName(string name)
        {
            return m_Name != null && (name == m_Name || name == "Base Layer." + m_Name);
        }
    }
}
