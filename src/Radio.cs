/*
 * Radio that plays a start clip and then a looping clip when its ToggleAnimation becomes closed,
 * and silences both when it opens.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Zalmera
{
    public class Radio : MonoBehaviour
    {
        public AudioClip onSound;
        public AudioClip loopSound;

        private AudioController ac;
        private AudioController loopAc;

        private ToggleAnimation ta;
        private void Start()
        {
            ac = SoundManager.Instance.Init(SoundManager.SoundType.Effect, onSound ? onSound.name : "no sound", 1f, false, transform, true);
            loopAc = SoundManager.Instance.Init(SoundManager.SoundType.Effect, loopSound ? loopSound.name : "no sound", 1f, true, transform, true);
            ta = GetComponent<ToggleAnimation>();

            ta.OnToggled += HandleOnToggled;
        }

        private void HandleOnToggled()
        {
            if(ta.closed)
            {
                // The loop begins only after onSound.length seconds, so onSound must be assigned.
                StartCoroutine(StartSounds());
            }
            else
            {
                // Stopping the coroutine prevents a pending loop start from firing after the
                // toggle has opened again.
                StopAllCoroutines();
                ac.Stop();
                loopAc.Stop();
            }
        }

        private IEnumerator StartSounds()
        {
            ac.Play();

            yield return new WaitForSeconds(onSound.length);

            loopAc.Play();
        }
    }
}
