/*
 * Plays a sound and the first child particle system on request; Start replaces any assigned ps
 * with that child system.
 */
using UnityEngine;

namespace Zalmera
{
    public class MakeDirt : MonoBehaviour
    {
        public ParticleSystem ps;
        public AudioClip sound;
        bool alreadyCalled;
        // Start is called before the first frame update
        void Start()
        {
            ps = GetComponentInChildren<ParticleSystem>();
        }

        public void StartSplashEffect()
        {
            SoundManager.Instance.Play(SoundManager.SoundType.Effect, sound.name);
            ps.Play();
        }
    }
}
