// Stand-in for the Unity engine API (not the engine): AudioClip (no samples; a name and a length).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        int m_Samples, m_Frequency;

        AudioClip() { }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.m_Samples = lengthSamples;
            clip.m_Frequency = frequency;
            return clip;
        }

        public float length { get { return (float)m_Samples / m_Frequency; } }
    }
}
