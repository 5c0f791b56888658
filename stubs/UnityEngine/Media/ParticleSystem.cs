// Stand-in for the Unity engine API (not the engine): ParticleSystem (no particles; keeps play state and settings).
namespace UnityEngine
{
    [RequireComponent(typeof(ParticleSystemRenderer))]
    public class ParticleSystem : Component
    {
        // Unity's defaults for a new particle system.
        float m_Duration = 5f;
        bool m_Loop = true;
        bool m_PlayOnAwake = true;
        float m_StartLifetime = 5f;

        [System.NonSerialized] bool m_Playing;
        [System.NonSerialized] float m_Time;
        [System.NonSerialized] bool m_Live; // on an active object

        public bool isPlaying { get { return m_Playing; } }

        // Older API that src/ still uses (Unity 5.5 moved these to main).
        public float startLifetime { get { return m_StartLifetime; } set { m_StartLifetime = value; } }
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                if (!ps.m_Playing) ps.m_Time = 0f;
                ps.m_Playing = true;
            }
        }

        public void Stop() { Stop(true); }
        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren)) ps.m_Playing = false;
        }

        ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }

        // As in Unity: activation plays the system when playOnAwake; deactivation stops it.
        internal override void RefreshState()
        {
            if (m_Destroyed) return;
            bool live = gameObject.activeInHierarchy;
            if (live == m_Live) return;
            m_Live = live;
            if (!live) m_Playing = false;
            else if (m_PlayOnAwake) Play(false);
        }

        // A non-looping system stops after its duration.
        internal static void TickAll(float dt)
        {
            foreach (GameObject go in Host.AllGameObjects)
            {
                if (!go.activeInHierarchy) continue;
                foreach (ParticleSystem ps in go.GetComponents<ParticleSystem>())
                {
                    if (!ps.m_Playing) continue;
                    ps.m_Time += dt;
                    if (ps.m_Time >= ps.m_Duration - AudioSource.Epsilon)
                    {
                        if (ps.m_Loop && ps.m_Duration > 0f) ps.m_Time %= ps.m_Duration;
                        else { ps.m_Time = ps.m_Duration; ps.m_Playing = false; }
                    }
                }
            }
        }
    }
}
