/*
 * Oil can poured into a car's oil funnel, fixing the oil defect through progress over time rather
 * than through a controller. The drag logic matches the gas can's, with a 75° tilt and a (±1.7,
 * 1.1) spout offset, but StartPs runs OilTimer. OilTimer raises the defect's fixingTime each frame
 * until it reaches 1, then marks the defect fixed, shows checkedScreen and stops the defect's
 * particles. StopPs ends that coroutine, so moving the can away pauses the fill while the progress
 * stays stored on the defect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Zalmera
{
    public class OilCan : MonoBehaviour
    {
        public AudioClip sound;

        public Funnel funnel;

        public SpriteRenderer screen;
        public Sprite checkedScreen;

        public Transform carSocket;

        public AudioClip checkedSound;

        private AudioController ac;

        private CarDefect defect;

        private PickController pc;

        private ParticleSystem ps;

        private bool psIsPlaying;

        private bool isDone;
        private Container funnelContainer;

        private bool soundPlayed;
        private void Start()
        {
            pc = GetComponent<PickController>();

            ps = GetComponentInChildren<ParticleSystem>(true);

            pc.OnMouseDown += HandleMouseDown;
            pc.OnMouseDrag += HandleMouseDrag;
            pc.OnMouseUp += HandleMouseUp;

            ac = SoundManager.Instance.Init(SoundManager.SoundType.Effect, sound ? sound.name : "no sound", 1f, true, transform, true);
        }

        private void HandleMouseDown()
        {
            // Cleared on every press, so a can that finished pouring can pour again next time.
            isDone = false;

            if(carSocket.childCount > 0)
            {
                defect = carSocket.GetChild(0).GetComponent<CarTest>().oilDefect;
                // The funnel slot is the Container under the oil defect of the socket's car.
                funnelContainer = carSocket.GetComponentInChildren<CarTest>().oilDefect.GetComponentInChildren<Container>();
            }
        }

        private void HandleMouseDrag()
        {
            if(funnelContainer != null)
            {
                if(funnelContainer.IsEmpty == false && funnelContainer.transform.position.x < transform.position.x)
                {
                    transform.localScale = Vector3.one;

                    if(funnelContainer.transform.position.y - transform.position.y > -3f && funnelContainer.transform.position.y - transform.position.y < 0f && funnelContainer.transform.position.x - transform.position.x > -4f && funnelContainer.transform.position.x - transform.position.x < 0)
                    {
                        transform.localEulerAngles = new Vector3(0f, 0f, 75f);
                        // For example, a funnel at (0,0) and a can at (2,1) fall inside the
                        // window, so the can snaps to (1.7, 1.1).
                        transform.position = new Vector3(funnelContainer.transform.position.x + 1.7f, funnelContainer.transform.position.y + 1.1f, funnelContainer.transform.position.z);

                        ps.transform.localScale = Vector3.one;

                        StartPs();
                    }
                    else
                    {
                        transform.localEulerAngles = Vector3.zero;
                        StopPs();
                    }
                }
                else if(funnelContainer.IsEmpty == false && funnelContainer.transform.position.x > transform.position.x)
                {
                    transform.localScale = new Vector3(-1, 1, 1);

                    if(funnelContainer.transform.position.y - transform.position.y > -3f && funnelContainer.transform.position.y - transform.position.y < 0f && funnelContainer.transform.position.x - transform.position.x < 4f && funnelContainer.transform.position.x - transform.position.x > 0)
                    {
                        transform.localEulerAngles = new Vector3(0f, 0f, -75f);

                        transform.position = new Vector3(funnelContainer.transform.position.x - 1.7f, funnelContainer.transform.position.y + 1.1f, funnelContainer.transform.position.z);

                        StartPs();
                    }
                    else
                    {
                        transform.localEulerAngles = Vector3.zero;
                        StopPs();
                    }
                }
            }
        }

        private void HandleMouseUp()
        {
            transform.localEulerAngles = Vector3.zero;
            StopPs();

            // Resets after StopPs so the next completed fill plays the confirmation sound again.
            soundPlayed = false;
        }

        private void StartPs()
        {
            // Once the defect is fixed, pouring does not start again until the next press.
            if(!psIsPlaying && !isDone)
            {
                ps.gameObject.SetActive(true);

                ps.Play();
                ac.Play();

                psIsPlaying = true;

                // This is the progress coroutine; psIsPlaying prevents a second copy from starting
                // while one runs.
                StartCoroutine(OilTimer());
            }   
        }

        public void StopPs()
        {
            ps.Stop();
            ac.Stop();
            psIsPlaying = false;
            ps.gameObject.SetActive(false);
            // This is what pauses OilTimer when the can leaves the pour window or is released.
            StopAllCoroutines();
        }

        private IEnumerator OilTimer()
        {
            // Adds 0.02 per frame, so a fill from 0 takes 50 frames and its duration depends on
            // frame rate; a defect already at 1 completes on the first frame.
            while(defect.fixingTime < 1f)
            {
                defect.fixingTime += .02f;

                yield return null;
            }

            screen.sprite = checkedScreen;

            if(!soundPlayed)
            {
                soundPlayed = true;
                SoundManager.Instance.Play(SoundManager.SoundType.Effect, checkedSound ? checkedSound.name : "no sound");
            }

            Invoke("DisableChecked", 3f);

            defect.defectFixed = true;

            // Stops the defect's own particle effect, if it has one.
            if(defect.GetComponentInChildren<ParticleSystem>() != null)
            {
                defect.GetComponentInChildren<ParticleSystem>().Stop();
            }

            // Set before StopPs, so later drag frames inside the window call StartPs without
            // restarting the pour.
            isDone = true;
            StopPs();
        }

        private void DisableChecked()
        {
            if(screen.sprite == checkedScreen)
                screen.sprite = null;
        }
    }
}
