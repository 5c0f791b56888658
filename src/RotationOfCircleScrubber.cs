/*
 * Spins this object around its Z axis for 5 seconds each time StartRotateThis is called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Zalmera
{
    public class RotationOfCircleScrubber : MonoBehaviour
    {

        public void StartRotateThis()
        {
            StartCoroutine(RotateThis());
        }

        IEnumerator RotateThis()
        {
            float duration = 5;
            float startTime = Time.time;
            while (duration > Time.time - startTime){
                // The angle follows global Time.time at 500 degrees per second clockwise, so
                // overlapping runs write the same value.
                transform.localEulerAngles = new Vector3(0, 0, -Time.time * 500);
                yield return null;
            }
        }
    }
}
