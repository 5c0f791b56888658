/*
 * Plays the first child particle system and a sound on request; Start replaces any assigned ps
 * with that child system.
 */
using UnityEngine;

namespace Zalmera
{
    public class MakeFlatTiers : MonoBehaviour
    {
        public AudioClip sound;
        public ParticleSystem ps;
        // Start is called before the first frame update
        void Start()
        {
            ps = GetComponentInChildren<ParticleSystem>();
        }

        public void StartExplodeEffect()
        {
            ps.Play();
            SoundManager.Instance.Play(SoundManager.SoundType.Effect, sound.name);
        }
    }
}
