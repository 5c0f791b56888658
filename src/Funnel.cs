/*
 * Funnel that tilts while held and stays tilted when dropped into an oil, gas, tire or hand
 * container. PickController events keep its onCar flag up to date: acceptance into a funnel
 * container counts only when a ToggleAnimation sits above that container, otherwise the funnel is
 * discarded at once. ResetObject takes it out of its current container and returns it to the
 * position recorded in Start, instantly or over one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Zalmera
{
    public class Funnel : MonoBehaviour
    {
        public bool onCar;

        private PickController pc;
        private Vector3 startPos;

        private void Start()
        {
            pc = GetComponent<PickController>();

            startPos = transform.position;

            pc.OnMouseDown += HandleMouseDown;
            pc.OnMouseUp += HandleMouseUp;
            pc.OnWasAccepted += HandleWasAccepted;
            pc.OnWasRemoved += HandleWasRemoved;
            pc.OnWasDiscarded += HandleWasDiscarded;
        }

        private void HandleMouseDown()
        {
            transform.localEulerAngles = new Vector3(0, 0, -71f);
        }

        private void HandleMouseUp()
        {
            // Any other parent, or no parent at all, resets the tilt and the sorting order.
            if(transform.parent != null && transform.parent.GetComponent<Container>() != null)
            {
                if(transform.parent.GetComponent<Container>().tagName == TagName.OilFunnel ||
                    transform.parent.GetComponent<Container>().tagName == TagName.GasFunnel ||
                    transform.parent.GetComponent<Container>().tagName == TagName.Tire ||
                    transform.parent.GetComponent<Container>().tagName == TagName.CharHandR)
                    return;
            }

            transform.localEulerAngles = Vector3.zero;
            pc.SetSpritesSortingOrders();
        }

        private void HandleWasAccepted(Container con)
        {
            if(con.tagName == TagName.OilFunnel || con.tagName == TagName.GasFunnel)
            {
                // Funnel slots without a ToggleAnimation parent reject the funnel, and the early
                // return leaves onCar false.
                if(con.transform.GetComponentInParent<ToggleAnimation>() == null)
                {
                    con.Discard(pc);
                    return;
                }

                onCar = true;
            }
        }

        private void HandleWasRemoved(Container con)
        {
            if(con.tagName == TagName.OilFunnel || con.tagName == TagName.GasFunnel)
            {
                onCar = false;
            }
        }

        private void HandleWasDiscarded(Container con)
        {
            if(con.tagName == TagName.OilFunnel || con.tagName == TagName.GasFunnel)
            {
                onCar = false;
                transform.localEulerAngles = Vector3.zero;
            }
        }

        public void ResetObject(bool lerp = false)
        {
            onCar = false;
            // Assumes the funnel is parented to a Container when this is called.
            transform.parent.GetComponent<Container>().Discard(pc);

            if(lerp)
            {
                StartCoroutine(LerpToStartPos());
            }
            else
            {
                transform.position = startPos;
            }
        }

        private IEnumerator LerpToStartPos()
        {
            GetComponent<BoxCollider2D>().enabled = false;

            // t = 1 - (endTime - now) runs from 0 to 1 over one second, so 0.25 s in t is 0.25;
            // the collider stays off until the final snap to startPos.
            float endTime = Time.time + 1f;
            Vector3 fromPos = transform.position;

            while(Time.time <= endTime)
            {
                transform.position = Vector3.Lerp(fromPos, startPos, 1f - (endTime- Time.time));

                yield return null;
            }

            transform.position = startPos;
            GetComponent<BoxCollider2D>().enabled = true;
            pc.SetSpritesSortingOrders();
        }
    }
}
