using UnityEngine;

namespace Zalmera
{
    /// <summary>
    /// Battery charger with its two ChargerClips as children at start. Once one clip sits in a
    /// car's BlackClip container and the other in its RedClip container, the car's electronic
    /// defect is fixed.
    /// </summary>
    public class CarCharger : MonoBehaviour
    {
        PickController pc;
        Transform startParent;
        Vector3 startPos;
        ChargerClip[] clips;

        void Start()
        {
            pc = GetComponent<PickController>();
            startParent = transform.parent;
            startPos = transform.localPosition;

            // Kept here: once on the car the clips are no longer under the charger.
            clips = GetComponentsInChildren<ChargerClip>();
            foreach (ChargerClip clip in clips)
            {
                clip.GetComponent<PickController>().OnWasAccepted += HandleClipAccepted;
            }
        }

        void HandleClipAccepted(Container con)
        {
            bool blackOn = false;
            bool redOn = false;

            foreach (ChargerClip clip in clips)
            {
                Container clipCon = clip.GetComponentInParent<Container>();
                if (clipCon != null && clipCon.tagName == TagName.BlackClip)
                {
                    blackOn = true;
                }
                if (clipCon != null && clipCon.tagName == TagName.RedClip)
                {
                    redOn = true;
                }
            }

            if (blackOn && redOn)
            {
                // The light is found only when the electronic defect is one of this car's active
                // defects.
                ElectronicDefect defect = con.GetComponentInParent<CarTest>().electronicDefect.GetComponentInChildren<ElectronicDefect>();
                if (defect != null)
                {
                    defect.ElectronicDefectFixed();
                }
            }
        }

        /// <summary>
        /// Takes the charger off the car and puts it back where it started.
        /// </summary>
        public void ResetObject()
        {
            ChargerClip.PutBack(pc, startParent, startPos);
        }
    }
}
