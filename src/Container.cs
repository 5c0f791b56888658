using UnityEngine;

namespace Zalmera
{
    /// <summary>
    /// A slot that PickControllers are dropped into (hands, mouth, feet, seats, car parts,
    /// sockets). What it holds are its direct children.
    /// </summary>
    public class Container : MonoBehaviour
    {
        public System.Action<PickController> OnReceivedObject;
        public System.Action<PickController> OnRemovedObject;
        public System.Action<PickController> OnDiscardObject;

        public TagName tagName;
        /// <summary>
        /// While true nothing goes in, neither by a drop nor by Receive.
        /// </summary>
        public bool DoNotAcceptAnything;
        /// <summary>
        /// Lets a drop in while something is already held.
        /// </summary>
        public bool AcceptMultipleObj;
        /// <summary>
        /// Landing point, in local space, for things dropped from what this container holds.
        /// </summary>
        public Vector2 dropPoint;

        public bool IsEmpty
        {
            get
            {
                return transform.childCount == 0;
            }
        }

        /// <summary>
        /// Parents obj here at the container's origin and holds it still. Does nothing while
        /// DoNotAcceptAnything is set.
        /// </summary>
        public void Receive(PickController obj)
        {
            if (DoNotAcceptAnything)
                return;

            obj.transform.SetParent(transform);
            obj.transform.localPosition = Vector3.zero;
            if (obj.RigidbodyObj != null)
            {
                obj.RigidbodyObj.isKinematic = true;
                obj.RigidbodyObj.velocity = Vector2.zero;
            }
            obj.SetSpritesSortingOrders();

            if (OnReceivedObject != null)
                OnReceivedObject(obj);
            // A handler of OnReceivedObject may have refused it already (Discard).
            if (obj.transform.parent == transform && obj.OnWasAccepted != null)
                obj.OnWasAccepted(this);
        }

        /// <summary>
        /// Ejects obj: it leaves the container and falls.
        /// </summary>
        public void Discard(PickController obj)
        {
            obj.transform.SetParent(null);
            obj.Fall();

            if (OnDiscardObject != null)
                OnDiscardObject(obj);
            if (obj.OnWasDiscarded != null)
                obj.OnWasDiscarded(this);
        }

        /// <summary>
        /// obj is taken out by the player.
        /// </summary>
        internal void Remove(PickController obj)
        {
            obj.transform.SetParent(null);

            if (OnRemovedObject != null)
                OnRemovedObject(obj);
            if (obj.OnWasRemoved != null)
                obj.OnWasRemoved(this);
        }
    }
}
