/*
 * Fades out a set of mud groups together and reports when they are all gone. CleanGroups starts
 * one fade coroutine per group, StopCleaning pauses them, and dirtTransparency carries the
 * remaining fade time between calls. When a fade ends, its sprites are hidden and recorded in a
 * parent DirtController. Once every group's first sprite is fully transparent, the controller is
 * marked clean, an enclosing TierItem is marked not dirty, and the DirtController is asked to
 * remove its dirt.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

namespace Zalmera
{
    public class MudGroupController : MonoBehaviour
    {
        public List<Transform> mudGroups;

        public bool isClean;

        public float dirtTransparency = 1;
        // Start is called before the first frame update
        void Start()
        {

        }

        IEnumerator FadeOutMudSprite(Transform mudGroup)
        {
            // The current dirtTransparency sets the fade length in seconds: the alpha falls one
            // per second from it, and dirtTransparency follows the alpha, so every group and a
            // later call end together.
            float endTime = Time.time + dirtTransparency;
            while (Time.time <= endTime)
            {
                foreach (SpriteRenderer sr in mudGroup.GetComponentsInChildren<SpriteRenderer>())
                {
                    sr.color = new Vector4(1, 1, 1, endTime - Time.time);
                }
                dirtTransparency = endTime - Time.time;
                yield return null;
            }
            foreach (SpriteRenderer sr in mudGroup.GetComponentsInChildren<SpriteRenderer>())
            {
                sr.color = new Vector4(1, 1, 1, 0);
                if (GetComponentInParent<DirtController>() != null)
                    GetComponentInParent<DirtController>().disabledDirts.Add(sr.transform);
                sr.transform.gameObject.SetActive(false);
            }

            bool cleaned = true;
            foreach (Transform mg in mudGroups)
            {
                // Only the first child of each group is checked, and it counts only at exactly 0,
                // the value set when a fade finishes.
                if (mg.GetChild(0).GetComponent<SpriteRenderer>().color.a != 0)
                    cleaned = false;
            }
            if (cleaned)
            {

                isClean = true;
                if (mudGroup.GetComponentInParent<TierItem>() != null)
                {
                    mudGroup.GetComponentInParent<TierItem>().shouldBeDirty = false;
                    mudGroup.GetComponentInParent<TierItem>().isDirty = false;
                }
                if (GetComponentInParent<DirtController>() != null)
                    GetComponentInParent<DirtController>().RemoveIfClean();
            }
        }

        public void CleanGroups()
        {
            foreach (Transform item in mudGroups)
            {
                StartCoroutine(FadeOutMudSprite(item));
            }
        }

        /// <summary>
        /// Stops the fades partway through. dirtTransparency keeps the time left, so the next
        /// CleanGroups resumes from there: for example, stopped at 0.4, it fades for 0.4 s starting
        /// from alpha 0.4.
        /// </summary>
        public void StopCleaning()
        {
            StopAllCoroutines();
        }
    }
}
