/*
 * Locks spongeContainer against new objects while this container holds something, and unlocks it
 * when that object is removed.
 */
using UnityEngine;

namespace Zalmera {
    public class WaxCap : MonoBehaviour {
        public Container spongeContainer;

        private Container con;

        void Start() {
            con = GetComponent<Container>();
            con.OnReceivedObject += HandleReceivedObject;
            con.OnRemovedObject += HandleRemovedObject;
        }

        private void HandleReceivedObject(PickController pc) {
            spongeContainer.DoNotAcceptAnything = true;
        }

        private void HandleRemovedObject(PickController pc) {
            spongeContainer.DoNotAcceptAnything = false;
        }
    }
}
