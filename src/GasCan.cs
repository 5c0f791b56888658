/*
 * Gas can that the player drags next to a car's gas funnel to refuel it. A press looks up the car
 * in carSocket and caches its gas defect and the Container under its GasDefectController. Each
 * drag frame then mirrors the can toward that funnel, snaps it into a pouring pose when it is
 * close enough, and starts or stops the particles, the sound and the controller's filling. Once
 * the controller reports isFilled, the screen shows checkedScreen for about 3 s and a confirmation
 * sound plays once per press. Release levels the can and stops pouring.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Zalmera
{
    public class GasCan : MonoBehaviour
    {
        public AudioClip sound;

        public Funnel funnel;

        public SpriteRenderer screen;
        public Sprite checkedScreen;

        public Transform carSocket;

        public AudioClip checkedSound;

        private CarDefect defect;

        private PickController pc;

        private ParticleSystem ps;

        /// <summary>
        /// Guards StartPs so particles, sound and CallFill fire once per pour rather than on every
        /// drag frame.
        /// </summary>
        private bool psIsPlaying;

        private AudioController ac;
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
            // With an empty socket, defect and funnelContainer keep whatever an earlier press
            // found, or stay null.
            if(carSocket.childCount > 0)
            {
                defect = carSocket.GetChild(0).GetComponent<CarTest>().gasDefect;
                funnelContainer = carSocket.GetComponentInChildren<GasDefectController>().GetComponentInChildren<Container>();
            }
        }

        private void HandleMouseDrag()
        {
            if(funnelContainer != null)
            {
                // IsEmpty being false means the funnel is in its slot on the car; the can keeps
                // normal scale when the funnel is to its left and is mirrored with negative x
                // scale when it is to its right. If the x values are equal, neither branch runs.
                if(funnelContainer.IsEmpty == false && funnelContainer.transform.position.x < transform.position.x)
                {
                    transform.localScale = Vector3.one;

                    // The pour window is a funnel 0 to 3 units below and 0 to 4 units left of the
                    // can. For example, a funnel at (0,0) and a can at (2,1) give dy -1 and dx -2,
                    // which is inside, so the can snaps to (1.9, 0.95) tilted 50°.
                    if(funnelContainer.transform.position.y - transform.position.y > -3f && funnelContainer.transform.position.y - transform.position.y < 0f && funnelContainer.transform.position.x - transform.position.x > -4f && funnelContainer.transform.position.x - transform.position.x < 0)
                    {
                        transform.localEulerAngles = new Vector3(0f, 0f, 50f);

                        transform.position = new Vector3(funnelContainer.transform.position.x + 1.9f, funnelContainer.transform.position.y + .95f, funnelContainer.transform.position.z);

                        ps.transform.localScale = Vector3.one;

                        if(!defect.GetComponent<GasDefectController>().isFilled)
                        {
                            StartPs();
                        }
                        else
                        {
                            screen.sprite = checkedScreen;

                            if(!soundPlayed)
                            {
                                soundPlayed = true;
                                SoundManager.Instance.Play(SoundManager.SoundType.Effect, checkedSound ? checkedSound.name : "no sound");
                            }

                            // Scheduled on each drag frame while the tank is filled;
                            // DisableChecked only clears the screen if it still shows
                            // checkedScreen.
                            Invoke("DisableChecked", 3f);
                            transform.localEulerAngles = Vector3.zero;
                            StopPs();
                        }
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
                        transform.localEulerAngles = new Vector3(0f, 0f, -50f);

                        // Mirror of the left case: the spout offset is subtracted and the tilt is
                        // -50°.
                        transform.position = new Vector3(funnelContainer.transform.position.x - 1.9f, funnelContainer.transform.position.y + .95f, funnelContainer.transform.position.z);

                        if(!defect.GetComponent<GasDefectController>().isFilled)
                        {
                            StartPs();
                        }
                        else
                        {
                            screen.sprite = checkedScreen;

                            if(!soundPlayed)
                            {
                                soundPlayed = true;
                                SoundManager.Instance.Play(SoundManager.SoundType.Effect, checkedSound ? checkedSound.name : "no sound");
                            }

                            Invoke("DisableChecked", 3f);
                            transform.localEulerAngles = Vector3.zero;
                            StopPs();
                        }
                    }
                    else
                    {
                        transform.localEulerAngles = Vector3.zero;
                        StopPs();
                    }
                }
            }
        }

        /// <summary>
        /// Leaves alone any other sprite set after the invoke was scheduled.
        /// </summary>
        private void DisableChecked()
        {
            if(screen.sprite == checkedScreen)
                screen.sprite = null;
        }

        private void HandleMouseUp()
        {
            transform.localEulerAngles = Vector3.zero;

            // Re-arms the one-time confirmation sound for the next press.
            soundPlayed = false;

            StopPs();
        }

        private void StartPs()
        {
            if(!psIsPlaying)
            {
                // The particle object is kept inactive while idle, which is why Start looks it up
                // with GetComponentInChildren(true).
                ps.gameObject.SetActive(true);
                ps.Play();
                ac.Play();

                psIsPlaying = true;

                if(defect != null)
                {
                    // Filling progress belongs to GasDefectController; the can only starts and
                    // stops it.
                    defect.GetComponent<GasDefectController>().CallFill();
                }
            }
        }

        /// <summary>
        /// Public and has no guard, so it can be called when nothing is pouring; StopFill still
        /// reaches the controller whenever a defect is cached.
        /// </summary>
        public void StopPs()
        {
            ps.Stop();
            ac.Stop();
            psIsPlaying = false;
            ps.gameObject.SetActive(false);

            if(defect != null)
            {
                defect.GetComponent<GasDefectController>().StopFill();
            }

            // Also halts any coroutine this can has started.
            StopAllCoroutines();
        }

        private IEnumerator GasTimer()
        {
            while(defect.fixingTime < 1f)
            {
                defect.fixingTime += .01f;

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
            StopPs();
        }

        private IEnumerator GasFilling()
        {
            
            yield return new WaitForSeconds(.1f);

            defect.fixingTime += .1f;

            StartCoroutine(GasFilling());
        }
    }
}
