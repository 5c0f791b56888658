// Stand-in for the Unity engine API (not the engine): AudioSource (nothing is heard; keeps the play state and position).
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        AudioClip m_Clip;
        float m_Volume = 1f;
        bool m_Loop;

        [System.NonSerialized] bool m_Live; // enabled on an active object
        [System.NonSerialized] bool m_Playing;
        [System.NonSerialized] float m_Time;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }

        public bool isPlaying { get { return m_Playing; } }

        // As in Unity: becoming enabled and active plays the clip (playOnAwake is on); being disabled or deactivated stops it.
        internal override void RefreshState()
        {
            if (m_Destroyed) return;
            bool live = enabled && gameObject.activeInHierarchy;
            if (live == m_Live) return;
            m_Live = live;
            if (!live) Stop();
            else Play();
        }

        public void Play()
        {
            if (m_Clip == null) return;
            m_Playing = true;
            m_Time = 0f;
        }

        public void Stop()
        {
            m_Playing = false;
            m_Time = 0f;
        }

        // Absorbs the rounding of summed frame steps, so a 1 s clip ends after 60 steps of 1/60 s.
        internal const float Epsilon = 1e-4f;

        // Advances playing sources; a clip that does not loop stops after its length.
        internal static void TickAll(float dt)
        {
            foreach (GameObject go in Host.AllGameObjects)
            {
                foreach (AudioSource s in go.GetComponents<AudioSource>())
                {
                    if (!s.m_Live) continue;
                    if (!s.m_Playing) continue;
                    if (s.m_Clip == null) { s.Stop(); continue; }
                    s.m_Time += dt;
                    float length = s.m_Clip.length;
                    if (s.m_Time < length - Epsilon) continue;
                    if (s.m_Loop && length > 0f) s.m_Time %= length;
                    else { s.m_Playing = false; s.m_Time = 0f; }
                }
            }
        }
    }
}
