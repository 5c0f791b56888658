/*
 * Switches a dragged tool's animation, particles and sound on while it is over a car and off
 * otherwise. PickController events drive it: a press moves the object to z -100, each drag frame
 * probes for a CarTest at position plus offset and switches the effects between running and
 * stopped, and release stops them all. The flags alreadyCalled and soundIsPlaying keep the effects
 * from restarting on every drag frame, so play and stop calls happen only when the state changes.
 */
using UnityEngine;

namespace Zalmera
{
    public class ElectricScrew : MonoBehaviour
    {
        public LayerMask layerMask;
        public Vector3 offset;
        public AudioClip sound;

        /// <summary>
        /// When true, the clip is replayed through SoundManager every 0.5 s with InvokeRepeating
        /// instead of being started once on the AudioController.
        /// </summary>
        public bool dontLoopTheSound;

        private AudioController ac;

        private Animator anim;

        private PickController pc;

        private ParticleSystem ps;

        private bool alreadyCalled;

        private bool soundIsPlaying;
        private void Start()
        {
            anim = GetComponent<Animator>();
            pc = GetComponent<PickController>();

            ps = GetComponentInChildren<ParticleSystem>();

            pc.OnMouseDown += HandleMouseDown;
            pc.OnMouseDrag += HandleMouseDrag;
            pc.OnMouseUp += HandleMouseUp;

            // Done in Start so the handlers and the controller exist before the first press; a
            // missing clip registers under a placeholder name.
            ac = SoundManager.Instance.Init(SoundManager.SoundType.Effect, sound ? sound.name : "no sound", 1f, true, transform, true);
        }

        private void HandleMouseDown()
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, -100f);
        }

        private void HandleMouseDrag()
        {
            // A zero-length cast returns only the colliders that contain the probe point, so this
            // tests what lies directly under position plus offset.
            RaycastHit2D[] hits = Physics2D.RaycastAll(transform.position + offset, Vector2.down, 0, layerMask);

            CarTest car = null;

            // There is no break, so with several overlapping cars the last CarTest in the hit
            // array wins.
            foreach(RaycastHit2D rh in hits)
            {
                if(rh.transform.GetComponent<CarTest>() != null)
                {
                    car = rh.transform.GetComponent<CarTest>();
                }
            }

            if(car != null)
            {
                // Takes the sorting order of the car's first child SpriteRenderer, so the tool
                // draws at the car's depth while working on it.
                pc.SetSortingOrderTo(car.GetComponentInChildren<SpriteRenderer>().sortingOrder, "S_PICK");
                if(anim != null)
                    anim.Play("Start");

                if(ps != null && !alreadyCalled)
                {
                    alreadyCalled = true;
                    print("here");
                    ps.Play();
                }

                if(sound != null && !soundIsPlaying)
                {
                    soundIsPlaying = true;

                    if(!dontLoopTheSound)
                        ac.Play();
                    else
                        InvokeRepeating("PlaySound", 0f, .5f);
                }
            }
            else
            {
                pc.SetSortingOrderTo(1000, "S_DRAG");

                if(anim != null)
                    anim.Play("Stop");

                if(ps != null)
                {
                    alreadyCalled = false;
                    ps.Stop();
                }

                if(sound != null)
                {
                    soundIsPlaying = false;

                    if(!dontLoopTheSound)
                        ac.Stop();
                    else
                        CancelInvoke();
                }
            }
        }

        private void HandleMouseUp()
        {
            if(anim != null)
                anim.Play("Stop");

            if(ps != null)
            {
                alreadyCalled = false;
                ps.Stop();
            }

            if(sound != null)
            {
                soundIsPlaying = false;

                if(!dontLoopTheSound)
                    ac.Stop();
                else
                    CancelInvoke();
            }
        }

        private void PlaySound()
        {
            SoundManager.Instance.Play(SoundManager.SoundType.Effect, sound.name);
        }
    }
}
