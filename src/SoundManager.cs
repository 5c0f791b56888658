using System.Collections.Generic;
using UnityEngine;

namespace Zalmera
{
    /// <summary>
    /// Plays the game's clips by name: Play fires a clip once, Init gives a controller over a
    /// source of its own. A name that is not in clips (such as "no sound") plays nothing.
    /// </summary>
    public class SoundManager : MonoBehaviour
    {
        public enum SoundType
        {
            Effect,
            Music
        }

        public static SoundManager Instance;

        /// <summary>
        /// The clips the scene gives; callers name them by AudioClip.name.
        /// </summary>
        public List<AudioClip> clips = new List<AudioClip>();

        // Sources of the one-shot sounds; an idle one is reused, so sounds can overlap.
        List<AudioSource> oneShotSources = new List<AudioSource>();

        void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Plays the named clip once. Callers pass the trailing arguments only as
        /// (1, false, false, true, 0, null, false); their meaning is not known, so they change nothing.
        /// </summary>
        public void Play(SoundType type, string clipName, float volume = 1, bool flag4 = false, bool flag5 = false, bool flag6 = false, float number7 = 0, Transform transform8 = null, bool flag9 = false)
        {
            AudioClip clip = FindClip(clipName);
            if (clip == null)
                return;
            AudioSource source = oneShotSources.Find(s => !s.isPlaying);
            if (source == null)
            {
                source = gameObject.AddComponent<AudioSource>();
                oneShotSources.Add(source);
            }
            source.clip = clip;
            source.volume = volume;
            source.loop = false;
            source.Play();
        }

        /// <summary>
        /// Makes a source of its own for the named clip, under parent (under the manager without
        /// one), and returns its controller. An unknown name gives a controller that stays silent.
        /// Callers pass flag true whenever they give a parent; its meaning is not known, so it
        /// changes nothing.
        /// </summary>
        public AudioController Init(SoundType type, string clipName, float volume = 1, bool loop = false, Transform parent = null, bool flag = false)
        {
            GameObject go = new GameObject(clipName);
            go.transform.SetParent(parent != null ? parent : transform, false);
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = FindClip(clipName);
            source.volume = volume;
            source.loop = loop;
            return new AudioController(source);
        }

        AudioClip FindClip(string clipName)
        {
            return clips.Find(c => c.name == clipName);
        }
    }
}
