using UnityEngine;

namespace Zalmera
{
    /// <summary>
    /// One controllable sound, made by SoundManager.Init over an AudioSource of its own.
    /// </summary>
    public class AudioController
    {
        AudioSource source;

        public AudioController(AudioSource source)
        {
            this.source = source;
        }

        public float Volume
        {
            get { return source.volume; }
            set { source.volume = value; }
        }

        public void Play()
        {
            // A source without a clip (unknown name) stays silent, as in Unity.
            if (source.clip != null)
                source.Play();
        }

        public void Stop()
        {
            source.Stop();
        }
    }
}
