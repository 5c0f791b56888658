/*
 * Shifts the car smoke transform by the received CarItem's psOffset, and returns it to the
 * position saved in Start when the item is removed or discarded.
 */
using UnityEngine;

namespace Zalmera
{
    public class MovePsOnReceive : MonoBehaviour
    {
        public Transform carSmoke;
        Container con;
        Vector3 psPos;
        // Start is called before the first frame update
        void Start()
        {
            con = GetComponent<Container>();
            psPos = carSmoke.localPosition;
            con.OnReceivedObject += HandleReceivedObject;
            con.OnRemovedObject += HandleRemovedObject;
            con.OnDiscardObject += HandleDiscardedObject;
        }

        void HandleReceivedObject(PickController pc)
        {
            // The offset is added to the current position rather than to psPos: for example, a
            // saved (0, 0) and an offset of (1, -0.5) give (1, -0.5).
            carSmoke.localPosition = new Vector3(carSmoke.localPosition.x + pc.GetComponent<CarItem>().psOffset.x, carSmoke.localPosition.y + pc.GetComponent<CarItem>().psOffset.y, carSmoke.localPosition.z);
        }

        void HandleRemovedObject(PickController pc)
        {
            carSmoke.localPosition = psPos;
        }

        void HandleDiscardedObject(PickController pc)
        {
            carSmoke.localPosition = psPos;
        }
    }
}
