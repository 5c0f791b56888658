/*
 * Tire pump dragged onto a car's wheels. A press enables every disabled TierItem collider on all
 * cars so the pump's zero-length probe can hit them, and release disables those same colliders
 * again. Each drag frame snaps the pump beside the first tire found and plays its Start animation
 * once if the tire's flatCounter is above 0. CallPumpThick then calls TransitionTire(true) on that
 * tire and plays the pump sound.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zalmera
{
    public class PumpMachine : MonoBehaviour
    {
        public AudioClip pumpSound;
        public Transform hose;

        private PickController pc;

        private Animator anim;

        public bool isPumping;

        private TierItem tire;

        private bool alreadyCalled;

        /// <summary>
        /// Holds only the colliders this press enabled, so release turns off exactly those and
        /// leaves on the ones that were already enabled.
        /// </summary>
        private List<BoxCollider2D> disabledBc2d = new List<BoxCollider2D>();
        private void Start()
        {
            pc = GetComponent<PickController>();

            anim = GetComponent<Animator>();

            pc.OnMouseDown += HandleMouseDown;
            pc.OnMouseDrag += HandleMouseDrag;
            pc.OnMouseUp += HandleMouseUp;
        }

        private void HandleMouseDown()
        {
            foreach(CarTest car in CarManager.Instance.cars)
            {
                foreach(TierItem item in car.GetComponentsInChildren<TierItem>())
                {
                    if(item.GetComponent<BoxCollider2D>().enabled == false)
                    {
                        item.GetComponent<BoxCollider2D>().enabled = true;
                        disabledBc2d.Add(item.GetComponent<BoxCollider2D>());
                    }
                }
            }
        }

        private void HandleMouseDrag()
        {
            RaycastHit2D[] hits = Physics2D.RaycastAll(transform.position, Vector2.down, 0, InputManager.Instance.pickLayer);

            // Cleared each frame so that leaving the tire stops pumping; after release it still
            // holds the last drag's tire.
            tire = null;

            foreach(RaycastHit2D rh in hits)
            {
                if(rh.transform.GetComponent<TierItem>() != null)
                {
                    tire = rh.transform.GetComponent<TierItem>();
                    break;
                }
            }

            if(tire != null)
            {
                // For example, a tire at (3,2,0) puts the pump at (2.5,2,0).
                transform.position = tire.transform.position - new Vector3(.5f, 0, 0);
                hose.localEulerAngles = Vector3.zero;

                if(tire.flatCounter > 0 && !alreadyCalled)
                {
                    alreadyCalled = true;

                    anim.Play("Start");
                }

                // A tire that is not flat overrides the Start animation on every frame.
                if(!tire.isFlat)
                {
                    anim.Play("Default");
                }
            }
            else
            {
                anim.Play("Default");
                alreadyCalled = false;
                hose.localEulerAngles = new Vector3(0f, 0f, 60f);
            }
        }

        private void HandleMouseUp()
        {
            foreach(BoxCollider2D bc2d in disabledBc2d)
            {
                bc2d.enabled = false;
            }
            disabledBc2d.Clear();

            anim.Play("Default");
            alreadyCalled = false;
            hose.localEulerAngles = new Vector3(0f, 0f, 60f);

            // Keeps the dropped pump from resting below y 1.2375 by lifting anything lower to
            // 1.24.
            if(transform.position.y < 1.2375f)
            {
                transform.position = new Vector3(transform.position.x, 1.24f, transform.position.z);
            }
        }

        public void CallPumpThick()
        {
            // Also returns early when no tire is under the pump.
            if(tire != null && tire.flatCounter > 0)
            {
                tire.TransitionTire(true);
                SoundManager.Instance.Play(SoundManager.SoundType.Effect, pumpSound.name);
            }
        }
    }
}
