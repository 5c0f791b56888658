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
        /// Takes the charger off the car through its container and puts it back where it started:
        /// into the container it started in, if it started in one.
        /// </summary>
        public void ResetObject()
        {
            if (transform.parent != startParent)
            {
                if (transform.parent != null && transform.parent.GetComponent<Container>() != null)
                {
                    transform.parent.GetComponent<Container>().Discard(pc);
                }

                if (startParent != null && startParent.GetComponent<Container>() != null)
                {
                    startParent.GetComponent<Container>().Receive(pc);
                }
                else
                {
                    transform.SetParent(startParent);
                }
            }

            transform.localPosition = startPos;
        }
    }
}
