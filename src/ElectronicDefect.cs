/*
 * Blinking warning light for an electronic car defect: its sprite toggles every 0.5 s with a
 * looping sound until ElectronicDefectFixed marks both itself and the parent CarDefect as fixed.
 */
using UnityEngine;

namespace Zalmera
{
    public class ElectronicDefect : MonoBehaviour
    {
        public float rotationAngle;
        public bool isFixed;

        public AudioClip sound;

        private AudioController ac;

        private SpriteRenderer sr;

        private CarDefect defect;

        private AudioSource audioSource;
        private void Awake()
        {
            // Needs a parent holding CarDefect; Awake runs before OnEnable, so ac is ready when
            // OnEnable plays it.
            defect = transform.parent.GetComponent<CarDefect>();
            sr = GetComponent<SpriteRenderer>();

            ac = SoundManager.Instance.Init(SoundManager.SoundType.Effect, sound ? sound.name : "no sound", 1f, true, transform, true);

            ac.Play();
            ac.Volume = 0.2f;
        }

        private void OnEnable()
        {
            ac.Play();
            
            LightBlinking();
        }

        private void OnDisable()
        {
            ac.Stop();
            CancelInvoke();
        }

        private void LightBlinking()
        {
            sr.enabled = true;

            // Clearing pending invokes first keeps a single blink chain alive even if OnEnable
            // fires again; the two methods call each other, giving a 1 s on/off cycle.
            CancelInvoke();
            Invoke("LightBlinking2", .5f);
        }

        private void LightBlinking2()
        {
            sr.enabled = false;

            CancelInvoke();
            Invoke("LightBlinking", .5f);
        }

        public void ElectronicDefectFixed()
        {
            isFixed = true;

            CancelInvoke();

            sr.enabled = false;

            defect.defectFixed = true;

            ac.Stop();
        }

        public void LowerTheVolume()
        {
            ac.Volume = 0.1f;
        }

        public void RaiseTheVolume()
        {
            ac.Volume = 0.2f;
        }
    }
}
