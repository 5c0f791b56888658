/*
 * Runs a car-wash control panel. A click on the panel plays the start animation of whichever mode
 * button is active and switches on that button's machine, while ToggleButton swaps the active mode
 * using cover and button animations. All coroutines share animationIsPlaying as a lock, so clicks
 * and toggles are ignored until the running animation ends. After a stage's start animation, a
 * stage below 5 disables every mode button's collider, selects the next stage itself and blinks
 * the red button after 5 seconds. Stage 5 deactivates itself and turns the colliders back on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Zalmera
{
    public class ControlPanel : MonoBehaviour
    {
        public SpriteRenderer floorCoverSprite;
        public SpriteRenderer redButton;
        public Transform carSocket;
        public AudioClip activateSound;
        public AudioClip deActivateSound;
        public bool startedAnimIsPlaying;
        public Transform streetCarSocket;
        public Transform toggleButton;
        PickController pc;
        Animator anim;

        /// <summary>
        /// Each coroutine sets this before its first yield, so it already blocks later buttons in
        /// the HandleMouseDown loop and any ToggleButton call in the same frame.
        /// </summary>
        public bool animationIsPlaying;
        /// <summary>
        /// Set by ToggleButton when an earlier mode had to be deactivated. PlayDeActivateAnimation
        /// then leaves animationIsPlaying true because the activation coroutine is still running,
        /// and PlayActivateAnimation clears it at the end.
        /// </summary>
        bool wasActive;
        bool floorCoverIsOpen;
        bool ceilingCoverIsOpen;
        bool activating;
        /// <summary>
        /// Stays true through the cover-close wait. An activation that reaches its cover step
        /// during that window skips opening a cover.
        /// </summary>
        bool deactivating;

        void Start()
        {
    		pc = GetComponent<PickController> ();
    		anim = GetComponent<Animator> ();
            pc.OnMouseDown += HandleMouseDown;
        }

        void HandleMouseDown ()
        {
			// Nothing happens unless a car is parked in the socket.
			if (carSocket.childCount > 0) {
				foreach (ControlPanelModes button in GetComponentsInChildren<ControlPanelModes> ()) {
					// PlayStartAnimation sets animationIsPlaying before it yields, so at most one
					// active button starts per click.
					if (button.active && !animationIsPlaying) {
						if (button.machineToActivate.GetComponent<SoapMachine>() != null) {
                        SoapMachine soapMachine = button.machineToActivate.GetComponent<SoapMachine>();
                        // Soap needs at least one meter step left, because UsingSoap lowers it by
                        // one.
                        if(soapMachine.currentState > 0)
                        {
						    StartCoroutine(PlayStartAnimation(button));
						    soapMachine.UsingSoap();
                            soapMachine.StartPlayBubbleEffects();
						}
					} else if (button.machineToActivate.GetComponent<ScrubberMachine>() != null) {
						StartCoroutine(PlayStartAnimation(button));
						button.machineToActivate.GetComponent<ScrubberMachine>().StartRotationOfScrubber ();
                    } else if (button.machineToActivate.GetComponent<SprinkleMachine>() != null) {
                        SprinkleMachine sprinkler = button.machineToActivate.GetComponent<SprinkleMachine>();
                        // The sprinkler likewise starts only while it has water left.
                        if(sprinkler.currentWaterLevel >0)
                        {
						    StartCoroutine(PlayStartAnimation(button));
						    sprinkler.StartPlayWaterEffects();
                        }
					} else if (button.machineToActivate.GetComponent<DryingMachine>() != null) {
                        DryingMachine dryer = button.machineToActivate.GetComponent<DryingMachine> ();
                        StartCoroutine(PlayStartAnimation(button));
                        dryer.StartWindEffects();
                    }
					
					// Runs even when the soap or water check above skipped the start, so the car
					// still gets this button's stage number.
					button.SetStageNrForCar (carSocket.GetComponentInChildren<CarTest>());
                }
            }
        }
    }

        public void ToggleButton (ControlPanelModes button, bool activateFloorCover)
        {
            if (button.active && !animationIsPlaying) {
                StartCoroutine(PlayDeActivateAnimation(button));
            } else if (!animationIsPlaying) {
                // When switching, every other active mode is deactivated first, and the activation
                // is told to wait 3 seconds for that to finish.
                wasActive = false;
                foreach (ControlPanelModes otherbutton in GetComponentsInChildren<ControlPanelModes>()) {
                    if (otherbutton.active) {
                        StartCoroutine (PlayDeActivateAnimation (otherbutton));
                        wasActive = true;
                    }
                }
                StartCoroutine(PlayActivateAnimation(button, wasActive, activateFloorCover));
            }
        }

        IEnumerator PlayActivateAnimation (ControlPanelModes button, bool waitForLast, bool activateFloorCover)
        {
            // The toggle button is raised by 10 local units while an animation holds the lock.
            // Every coroutine puts it back at zero when it releases the lock.
            toggleButton.localPosition = new Vector3(0f, 10f, 0f);
            SoundManager.Instance.Play( SoundManager.SoundType.Effect, activateSound.name);
            animationIsPlaying = true;
            button.activeSprite.enabled = true;
            button.active = true;
            if (waitForLast) {
                yield return new WaitForSeconds (3f);
                SoundManager.Instance.Play( SoundManager.SoundType.Effect, activateSound.name);
            } else {
                SoundManager.Instance.Play( SoundManager.SoundType.Effect, activateSound.name);
            }
            if (!deactivating) {
                activating = true;
                // Opens either the floor or the ceiling cover, never both. The matching flag
                // records which one PlayDeActivateAnimation must close.
                if (activateFloorCover) {
                    anim.Play ("FloorCoverOpen");
                    floorCoverIsOpen = true;
                } else { 
                    anim.Play("CeilingCoverOpen");
                    ceilingCoverIsOpen = true;
                }
                activating = false;
            }
            yield return new WaitForSeconds (0.5f);
            floorCoverSprite.enabled = false;
            anim.Play (button.activateAnimationName);
            // The 0.1 second wait lets the Animator enter the new state, so
            // GetCurrentAnimatorStateInfo(0) reports this clip's length and not the previous
            // one's. The other coroutines use the same pattern.
            yield return new WaitForSeconds (0.1f);
            yield return new WaitForSeconds (anim.GetCurrentAnimatorStateInfo (0).length);
            animationIsPlaying = false;
            wasActive = false;
            toggleButton.localPosition = Vector3.zero;
        }

        IEnumerator PlayDeActivateAnimation (ControlPanelModes button)
        {
            toggleButton.localPosition = new Vector3(0f, 10f, 0f);
            SoundManager.Instance.Play( SoundManager.SoundType.Effect, deActivateSound.name);
            button.activeSprite.enabled = false;
            button.active = false;
            animationIsPlaying = true;
            anim.Play (button.deactivateAnimationName);
            yield return new WaitForSeconds (0.1f);
            
            yield return new WaitForSeconds (anim.GetCurrentAnimatorStateInfo (0).length);
            if (!activating) {
                deactivating = true;
                // The floor cover is checked first, and only the open cover is closed, after a
                // short delay.
                if (floorCoverIsOpen) {
                    yield return new WaitForSeconds (0.45f);
                    anim.Play ("FloorCoverClose");
                    floorCoverIsOpen = false;
                } else if (ceilingCoverIsOpen) {
                    yield return new WaitForSeconds (0.5f);
                    anim.Play ("CeilingCoverClose");
                    ceilingCoverIsOpen = false;
                }
                deactivating = false;
            }
            if (wasActive) {
                animationIsPlaying = true;
            } else {
                animationIsPlaying = false;
                toggleButton.localPosition = Vector3.zero;
            }
        }

        IEnumerator PlayStartAnimation(ControlPanelModes button)
        {
            toggleButton.localPosition = new Vector3(0f, 10f, 0f);
            // CancelInvoke stops the red-button blink loop run by TurnOnRedButton and
            // TurnOffRedButton.
            CancelInvoke ();
            redButton.enabled = false;
			animationIsPlaying = true;

            startedAnimIsPlaying = true;

			// Normalized time 0 restarts the start clip from its beginning even if that state is
			// already playing.
			anim.Play (button.startAnimationName, -1, 0f);
            
            button.PlaySound ();
			yield return new WaitForSeconds (0.1f);
			yield return new WaitForSeconds (anim.GetCurrentAnimatorStateInfo(0).length);
			animationIsPlaying = false;
            redButton.enabled = true;
            startedAnimIsPlaying = false;
            if(ScreenManager.Instance.SelectedScene != Scene.Type.CarWashRoom)
            {
                streetCarSocket.GetComponentInChildren<CarTest>().GetComponent<PickController>().isCar = true;
            }
            yield return new WaitForEndOfFrame();
			toggleButton.localPosition = Vector3.zero;
            // Example: when stage 2 finishes, stage 3's HandleMouseDown calls ToggleButton, which
            // deactivates stage 2 and activates stage 3 after a 3 second wait. The red button
            // starts blinking 5 seconds later to prompt the next click.
            if (button.stageNr < 5)
            {

                foreach (ControlPanelModes stageButton in transform.GetComponentsInChildren<ControlPanelModes>())
                {
					// The colliders stay off, blocking manual mode changes, until stage 5
					// completes.
					stageButton.GetComponent<PolygonCollider2D>().enabled = false;
                    if (stageButton.stageNr == button.stageNr+1)
                    {
                        stageButton.HandleMouseDown();
                        Invoke("TurnOnRedButton", 5f);
                    }
                }
            }
            else if(button.stageNr == 5)
            {

                StartCoroutine(PlayDeActivateAnimation(button));
				foreach (ControlPanelModes stageButton in transform.GetComponentsInChildren<ControlPanelModes>())
                {
					stageButton.GetComponent<PolygonCollider2D>().enabled = true;
                }
            }

            button.StopSound();


        }

        /// <summary>
        /// TurnOnRedButton and TurnOffRedButton call each other through Invoke every 0.5 seconds,
        /// giving a 1 second blink cycle. Each one clears pending invokes first, so only one chain
        /// runs, and the CancelInvoke in PlayStartAnimation ends it.
        /// </summary>
        public void TurnOnRedButton()
        {
            redButton.enabled = true;
            CancelInvoke();
            Invoke( "TurnOffRedButton", 0.5f);
        }

        void TurnOffRedButton()
        {
            redButton.enabled = false;
            CancelInvoke();
            Invoke("TurnOnRedButton",0.5f);

        }
    }
}
