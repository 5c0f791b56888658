/*
 * Simulates refueling: a fill runs a countdown of four or five seconds, after which the tank
 * counts as full for three to five minutes before it can be filled again. CallFill starts a
 * self-restarting coroutine that lowers fillingTimer in 0.1 s steps. StopFill pauses it without
 * resetting the timer, so a later CallFill continues from where it stopped. Filled and
 * FillableAgain copy the full state to the CarDefect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Zalmera
{
    public class GasDefectController : MonoBehaviour
    {
        public float fillCounter;
        public int fillableTimer;
        public float fillingTimer;
        public bool isFilled;
        bool alreadyCalled;
        CarDefect defect;
        // Start is called before the first frame update
        void Start()
        {
            defect = GetComponent<CarDefect>();
            FillableAgain();
        }

        void Filled()
        {
            alreadyCalled = false;
            isFilled = true;
            defect.gasIsFull = isFilled;
            transform.GetComponentInChildren<SpriteRenderer>().enabled = false;
            // Integer Random.Range excludes its maximum, so this gives 180 to 299 seconds;
            // StopAllCoroutines in StopFill does not cancel this Invoke.
            fillableTimer = Random.Range(180, 300);
            Invoke("FillableAgain", fillableTimer);
        }

        void FillableAgain()
        {
            fillableTimer = 0;
            isFilled = false;
            defect.gasIsFull = isFilled;
            fillingTimer = Random.Range(4, 6);
        }


        IEnumerator Fill()
        {
            yield return null;
            if (fillingTimer >= 0)
            {
                yield return new WaitForSeconds(.1f);
                fillingTimer -= 0.1f;
            }
            else
            {
                Filled();
                yield break;
            }

            StartCoroutine(Fill());
        }

        public void CallFill()
        {
            if (!isFilled && !alreadyCalled)
            {
                alreadyCalled = true;
                StartCoroutine(Fill());
            }
        }

        public void StopFill()
        {
            StopAllCoroutines();
            alreadyCalled = false;
        }
    }
}
