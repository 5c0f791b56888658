/*
 * Animates the scrubber machine for 5 seconds. The first call cleans the car's dirt and spins the
 * round brushes. An Invoke chain then flips the four brush sprites every 0.1 seconds until a
 * coroutine cancels it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Zalmera
{
    public class ScrubberMachine : MonoBehaviour
    {
        public SpriteRenderer frontLeftScrubber;
        public SpriteRenderer frontRightScrubber;
        public SpriteRenderer backLeftScrubber;
        public SpriteRenderer backRightScrubber;

        public RotationOfCircleScrubber[] circleScrubber;
        /// <summary>
        /// True during a 5 second run, so the loop's repeated calls to StartRotationOfScrubber skip
        /// the cleaning and spinning.
        /// </summary>
        bool stopCoroutineStarted;
        public Transform carSocket;

        void Start()
        {
        }

        public void StartRotationOfScrubber()
        {
            if(!stopCoroutineStarted)
            {
                if (carSocket.GetComponentInChildren<DirtController>() != null)
                {
                    carSocket.GetComponentInChildren<DirtController>().CallCleanDirt();
                }
            StartCoroutine(StopRotationOfScrubber());
            foreach (RotationOfCircleScrubber circleScrubberToRotate in circleScrubber)
            {
                circleScrubberToRotate.StartRotateThis();
            }
            stopCoroutineStarted = true;
            }

            // Frame cycle: front-right and back-left on, then front-left and back-right on, then
            // all off, then repeat, 0.3 seconds per loop.
            frontRightScrubber.enabled = true;

            backLeftScrubber.enabled = true;
             Invoke ( "RotatationOfScrubber" , 0.1f);
        }

        void RotatationOfScrubber (){

            frontLeftScrubber.enabled = true;
            backRightScrubber.enabled = true;

            frontRightScrubber.enabled = false;

            backLeftScrubber.enabled = false;
            Invoke ( "RotatationOfScrubberNr2" , 0.1f);

        }
        
        void RotatationOfScrubberNr2 (){

            frontLeftScrubber.enabled = false;
            backRightScrubber.enabled = false;

            Invoke ( "StartRotationOfScrubber" , 0.1f);
        }



        IEnumerator StopRotationOfScrubber()
        {
            yield return new WaitForSeconds(5f);
            // Cancels the pending step of the sprite loop wherever it stands, and frees the next
            // call to start a new run.
            CancelInvoke();
            stopCoroutineStarted = false;
        }
    }
}
