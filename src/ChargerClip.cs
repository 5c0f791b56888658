using UnityEngine;

namespace Zalmera
{
    /// <summary>
    /// One clip of a CarCharger, put on the car's battery in the container tagged BlackClip or
    /// RedClip.
    /// </summary>
    public class ChargerClip : MonoBehaviour
    {
        PickController pc;
        Transform startParent;
        Vector3 startPos;

        void Start()
        {
            pc = GetComponent<PickController>();
            startParent = transform.parent;
            startPos = transform.localPosition;
        }

        public void ResetObject()
        {
            PutBack(pc, startParent, startPos);
        }

        /// <summary>
        /// Takes the object off the car through its container and puts it back where it started:
        /// into the container it started in, if it started in one. The charger does the same.
        /// </summary>
        internal static void PutBack(PickController pc, Transform startParent, Vector3 startPos)
        {
            Transform transform = pc.transform;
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
