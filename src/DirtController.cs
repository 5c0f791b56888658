/*
 * Removes a car's dirt in stages: each cleaning run fades out every third sprite in each dirt
 * group, so three runs clear a group. CleanDirt walks the groups in pairs from 0 to 7.
 * CleanOneGroup picks the sprites by cleaningLevel, and FadeOutMudSprite fades each one so that
 * later waves finish sooner. Every hidden sprite is recorded in disabledDirts, and
 * RemoveDirtEntirely, EnableDirt and the third run use that list to make the sprites opaque and
 * active again. Mud groups report back through RemoveIfClean, and EnableDirt marks them and the
 * car's tires dirty again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Zalmera
{
    public class DirtController : MonoBehaviour
    {
        /// <summary>
        /// Which child index a run starts at: run 0 takes children 0, 3, 6 and so on, run 1 takes
        /// 1, 4, 7, and run 2 takes 2, 5, 8. CleanDirt raises it once per run and resets it to 0
        /// after the third run.
        /// </summary>
        int cleaningLevel = 0;
        public List<Transform> dirtGroups = new List<Transform>();
        /// <summary>
        /// Sprites hidden by either cleaning path, kept so they can be restored later.
        /// CleanOneGroup adds a sprite when its fade starts, while MudGroupController adds one when
        /// its fade ends.
        /// </summary>
        public List<Transform> disabledDirts = new List<Transform>();
        public List<MudGroupController> mudGroupControllers = new List<MudGroupController>();

        /// <summary>
        /// Starts one timed cleaning pass as a coroutine; passes started this way all read and
        /// raise the same cleaningLevel.
        /// </summary>
        public void CallCleanDirt() => StartCoroutine(CleanDirt());

        /// <summary>
        /// Restores the hidden sprites so the dirt is ready for its next use, then hides the whole
        /// dirt object; mud-group flags and tire flags are left as they are.
        /// </summary>
        public void RemoveDirtEntirely()
        {
            foreach (Transform item in disabledDirts)
            {
                // Vector4.one converts to an opaque white Color, undoing the alpha of 0 that a
                // fade leaves behind.
                item.GetComponent<SpriteRenderer>().color = Vector4.one;
                item.gameObject.SetActive(true);
            }
            // Cleared only after the loop, since a List cannot be changed while foreach is walking
            // it.
            disabledDirts.Clear();
            cleaningLevel = 0;
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Puts the car back into its fully dirty state: restores every hidden sprite, marks each
        /// mud group unclean at full opacity, flags each tire under the parent CarTest as dirty,
        /// shows the dirt and resets the wash stage count.
        /// </summary>
        public void EnableDirt()
        {
            foreach (Transform item in disabledDirts)
            {
                item.GetComponent<SpriteRenderer>().color = Vector4.one;
                item.gameObject.SetActive(true);
            }
            disabledDirts.Clear();
            cleaningLevel = 0;
            foreach (MudGroupController item in mudGroupControllers)
            {
                item.isClean = false;
                // A transparency of 1 gives the next MudGroupController fade its full one-second
                // length.
                item.dirtTransparency = 1f;
            }
            foreach (TierItem item in GetComponentInParent<CarTest>().GetComponentsInChildren<TierItem>())
            {
                item.shouldBeDirty = true;
            }
            gameObject.SetActive(true);
            transform.GetComponentInParent<WashController>().washingStageCount = 0;
        }

        /// <summary>
        /// Hides the dirt only when every mud group reports clean; with an empty
        /// mudGroupControllers list the check passes at once.
        /// </summary>
        public void RemoveIfClean()
        {
            bool clean = true;
            foreach (MudGroupController item in mudGroupControllers)
            {
                if (!item.isClean)
                    clean = false;
            }
            if (clean)
                RemoveDirtEntirely();
        }

        /// <summary>
        /// Cleans pairs 0–1, 2–3, 4–5 and 6–7 at 0.625 s intervals, so dirtGroups needs at least
        /// eight entries. The last pair starts at 1.875 s, so the 3.12 s wait puts the level change
        /// at about 5 s.
        /// </summary>
        IEnumerator CleanDirt()
        {
            CleanOneGroup(0);

            yield return new WaitForSeconds(.625f);


            CleanOneGroup(2);

            yield return new WaitForSeconds(.625f);

            CleanOneGroup(4);

            yield return new WaitForSeconds(.625f);

            CleanOneGroup(6);

            yield return new WaitForSeconds(3f + 0.12f);

            // Example: runs one and two leave cleaningLevel at 1 and 2. The third run makes it 3,
            // passes the check and resets everything, because levels 0 to 2 have by then hidden
            // every child.
            cleaningLevel++;

            if (cleaningLevel > 2)
            {
                foreach (Transform dirt in disabledDirts)
                {
                    dirt.GetComponent<SpriteRenderer>().color = Vector4.one;
                    dirt.gameObject.SetActive(true);
                }

                // Unlike EnableDirt, this clears the tires' dirty flag, so a finished third run
                // leaves them clean.
                foreach (TierItem tire in GetComponentInParent<CarTest>().GetComponentsInChildren<TierItem>())
                {
                    tire.shouldBeDirty = false;
                }
                disabledDirts.Clear();
                cleaningLevel = 0;
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Cleans a single pair outside the timed pass. nrGroup + 1 must also be a valid index into
        /// dirtGroups, and the fade delay is taken from nrGroup.
        /// </summary>
        public void CleanWithWaterGun(int nrGroup) => CleanOneGroup(nrGroup);

        /// <summary>
        /// Hides the sprites of group nrGroup and group nrGroup + 1 at the current level. In each
        /// loop, i matches only the next wanted index, cleaningLevel + numIncrement, which then
        /// moves on by 3. For example, at level 1 with eight children it takes indices 1, 4 and 7.
        /// numIncrement is reset before every loop so each child list starts again from the level.
        /// </summary>
        void CleanOneGroup(int nrGroup)
        {
            int numIncrement = 0;
            // A group with exactly two children keeps its sprites under them: the first walk
            // cleans child 0, the second child 1.
            if (dirtGroups[nrGroup].childCount == 2)
            {
                for (int i = 0; i < dirtGroups[nrGroup].GetChild(0).childCount; i++)
                {
                    // Because i is still below childCount when it matches, the GetChild index
                    // stays in range.
                    if (i == cleaningLevel + numIncrement && dirtGroups[nrGroup].GetChild(0).GetChild(cleaningLevel + numIncrement) != null)
                    {
                        disabledDirts.Add(dirtGroups[nrGroup].GetChild(0).GetChild(cleaningLevel + numIncrement));
                        StartCoroutine(FadeOutMudSprite(dirtGroups[nrGroup].GetChild(0).GetChild(cleaningLevel + numIncrement).GetComponent<SpriteRenderer>(), nrGroup));
                        numIncrement += 3;
                    }
                }
                numIncrement = 0;
                for (int i = 0; i < dirtGroups[nrGroup].GetChild(1).childCount; i++)
                {
                    if (i == cleaningLevel + numIncrement && dirtGroups[nrGroup].GetChild(1).GetChild(cleaningLevel + numIncrement) != null)
                    {
                        disabledDirts.Add(dirtGroups[nrGroup].GetChild(1).GetChild(cleaningLevel + numIncrement));
                        StartCoroutine(FadeOutMudSprite(dirtGroups[nrGroup].GetChild(1).GetChild(cleaningLevel + numIncrement).GetComponent<SpriteRenderer>(), nrGroup));
                        numIncrement += 3;
                    }
                }
                numIncrement = 0;
            }
            else
            {
                for (int i = 0; i < dirtGroups[nrGroup].childCount; i++)
                {
                    if (i == cleaningLevel + numIncrement && dirtGroups[nrGroup].GetChild(cleaningLevel + numIncrement) != null)
                    {
                        disabledDirts.Add(dirtGroups[nrGroup].GetChild(cleaningLevel + numIncrement));
                        StartCoroutine(FadeOutMudSprite(dirtGroups[nrGroup].GetChild(cleaningLevel + numIncrement).GetComponent<SpriteRenderer>(), nrGroup));
                        numIncrement += 3;
                    }
                }
                numIncrement = 0;
            }
            // The partner group uses the same selection, but its fades are given nrGroup rather
            // than nrGroup + 1, so both groups of a pair share one delay.
            if (dirtGroups[nrGroup + 1].childCount == 2)
            {
                for (int i = 0; i < dirtGroups[nrGroup + 1].GetChild(0).childCount; i++)
                {
                    if (i == cleaningLevel + numIncrement && dirtGroups[nrGroup + 1].GetChild(0).GetChild(cleaningLevel + numIncrement) != null)
                    {
                        disabledDirts.Add(dirtGroups[nrGroup + 1].GetChild(0).GetChild(cleaningLevel + numIncrement));
                        StartCoroutine(FadeOutMudSprite(dirtGroups[nrGroup + 1].GetChild(0).GetChild(cleaningLevel + numIncrement).GetComponent<SpriteRenderer>(), nrGroup));
                        numIncrement += 3;
                    }
                }
                numIncrement = 0;
                for (int i = 0; i < dirtGroups[nrGroup + 1].GetChild(1).childCount; i++)
                {
                    if (i == cleaningLevel + numIncrement && dirtGroups[nrGroup + 1].GetChild(1).GetChild(cleaningLevel + numIncrement) != null)
                    {
                        disabledDirts.Add(dirtGroups[nrGroup + 1].GetChild(1).GetChild(cleaningLevel + numIncrement));
                        StartCoroutine(FadeOutMudSprite(dirtGroups[nrGroup + 1].GetChild(1).GetChild(cleaningLevel + numIncrement).GetComponent<SpriteRenderer>(), nrGroup));
                        numIncrement += 3;
                    }
                }
                numIncrement = 0;
            }
            else
            {
                for (int i = 0; i < dirtGroups[nrGroup + 1].childCount; i++)
                {
                    if (i == cleaningLevel + numIncrement && dirtGroups[nrGroup + 1].GetChild(cleaningLevel + numIncrement) != null)
                    {
                        disabledDirts.Add(dirtGroups[nrGroup + 1].GetChild(cleaningLevel + numIncrement));
                        StartCoroutine(FadeOutMudSprite(dirtGroups[nrGroup + 1].GetChild(cleaningLevel + numIncrement).GetComponent<SpriteRenderer>(), nrGroup));
                        numIncrement += 3;
                    }
                }
                numIncrement = 0;
            }
        }

        /// <summary>
        /// Fades to half opacity, waits, then fades to zero. The pause is shorter for later
        /// groups: group 6 waits 0 s and ends first, group 0 waits 3.75 s and ends last, 5 s after
        /// the first wave started.
        /// </summary>
        IEnumerator FadeOutMudSprite(SpriteRenderer sr, int nrGroup)
        {
            float startTime = Time.time;
            while (Time.time - startTime < .625f)
            {
                // Dividing by 1.25 over a 0.625 s phase takes alpha from 1 down to about 0.5, so
                // each of the two phases removes half of the opacity.
                sr.color = new Vector4(1, 1, 1, 1 - (Time.time - startTime) / 1.25f);
                yield return null;
            }
            // Example: group 2 waits (6 - 2) × 0.625 = 2.5 s between the two phases.
            yield return new WaitForSeconds((6 - nrGroup) * .625f);
            startTime = Time.time;
            while (Time.time - startTime < .625f)
            {
                sr.color = new Vector4(1, 1, 1, .5f - (Time.time - startTime) / 1.25f);
                yield return null;
            }
            // Set to exactly 0 because the loop stops on elapsed time rather than on alpha, which
            // can leave a small remainder.
            sr.color = new Vector4(1, 1, 1, 0);
            sr.gameObject.SetActive(false);
        }
    }
}
