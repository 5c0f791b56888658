/*
 * Hides a character's feet container while this object's container holds that character, and shows
 * it again on removal. Start subscribes the two handlers to the container's events, so the
 * Container must already be on this object. Held objects without a CharController are ignored.
 */
using UnityEngine;
using Zalmera;

namespace Zalmera{
    public class HideShoe : MonoBehaviour {

        Container con;

        // Use this for initialization
        void Start ()
        {
            con = this.GetComponent<Container>();
            con.OnReceivedObject += HandleRecievedObject;
            con.OnRemovedObject += HandleRemovedObject;
        
        }

        void HandleRecievedObject(PickController pc)
        {
            if(pc.GetComponent<CharController>() != null)
            {
                // Deactivating the object hides the feet container and its children.
                pc.GetComponent<CharController>().Feet.container.gameObject.SetActive(false);
            }
        }

        void HandleRemovedObject(PickController pc)
        {
            if(pc.GetComponent<CharController>() != null)
            {
                pc.GetComponent<CharController>().Feet.container.gameObject.SetActive(true);
            }
        }
    }
}
