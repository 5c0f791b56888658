/*
 * Lets a dragged wrench snap onto the rim screws of the car in carSocket while that car's lifter
 * is open. Holding it on the same screw for 1 s toggles the screw between screwed and unscrewed.
 * While dragging, every screw shows its sprite. On release they hide, and unscrewed ones blink
 * every 0.5 s until none remain. The blinking restarts whenever the Garage scene loads.
 */
using UnityEngine;

namespace Zalmera {
    public class TireGun : MonoBehaviour {
        public LayerMask layerMask;
        public Vector2 offset;
        public Transform carSocket;

        private PickController pc;
        private RimScrew screw;
        private bool alreadyCalled;
        private int oldHashCode, newHashCode;
        private bool enableSr;

        void Start() {
            pc = GetComponent<PickController>();
            pc.OnMouseDown += HandleMouseDown;
            pc.OnMouseDrag += HandleMouseDrag;
            pc.OnMouseUp += HandleMouseUp;
            EventsManager.Instance.OnLoadScene += HandleLoadScene;
        }

        private void HandleMouseDown() {
            foreach (RimScrew rs in carSocket.GetComponentsInChildren<RimScrew>()) {
                rs.GetComponentInChildren<SpriteRenderer>().enabled = true;
            }
            CancelInvoke();
        }

        private void HandleMouseDrag() {
            // A zero-length RaycastAll tests only what lies at the gun's position plus offset; the
            // first RimScrew found wins.
            RaycastHit2D[] hit = Physics2D.RaycastAll((Vector2)transform.position + offset, Vector2.down, 0f, layerMask);
            screw = null;

            foreach (RaycastHit2D rHit in hit) {
                if (rHit.transform.GetComponent<RimScrew>() != null) {
                    screw = rHit.transform.GetComponent<RimScrew>();
                    break;
                }
            }

            if (screw != null && screw.GetComponentInParent<ToggleAnimation>() != null && !screw.GetComponentInParent<ToggleAnimation>().closed) {
                // Moves the gun so its offset point sits exactly on the screw.
                transform.position = screw.transform.position - new Vector3(offset.x, offset.y, 0f);

                // alreadyCalled allows one 1 s timer per contact, and starting one cancels the
                // opposite action. Leaving the screw cancels both timers and clears the flag.
                if (!alreadyCalled) {
                    // The hash is compared again when the timer fires, so the action runs only if
                    // the gun is still on the same screw.
                    oldHashCode = screw.GetHashCode();
                    alreadyCalled = true;
                    if (!screw.unScrewed) {
                        Invoke("CallUnScrew", 1f);
                        CancelInvoke("CallScrew");
                    }
                    else {
                        Invoke("CallScrew", 1f);
                        CancelInvoke("CallUnScrew");
                    }
                }
            }
            else {
                CancelInvoke("CallUnScrew");
                CancelInvoke("CallScrew");
                alreadyCalled = false;
            }
        }

        private void HandleMouseUp() {
            // Drops pending screw timers and any blink loop before a single new blink loop starts.
            CancelInvoke();
            alreadyCalled = false;
            foreach (RimScrew rs in carSocket.GetComponentsInChildren<RimScrew>()) {
                rs.GetComponentInChildren<SpriteRenderer>().enabled = false;
            }
            BlinkUnScrewed();
        }

        private void HandleLoadScene(Scene.Type currentScene) {
            if(currentScene == Scene.Type.Garage) {
                // A running blink loop is cancelled first, so only one reschedules itself.
                CancelInvoke("BlinkUnScrewed");
                BlinkUnScrewed();
            }
        }

        private void CallUnScrew() {
            newHashCode = screw.GetHashCode();
            if (oldHashCode == newHashCode) {
                screw.UnScrew();
            }
            alreadyCalled = false;
        }

        private void CallScrew() {
            newHashCode = screw.GetHashCode();
            if (oldHashCode == newHashCode) {
                screw.Screw();
            }
            alreadyCalled = false;
        }

        private void BlinkUnScrewed() {
            bool screwed = true;
            foreach(RimScrew rs in carSocket.GetComponentsInChildren<RimScrew>()) {
                if (rs.unScrewed) {
                    rs.GetComponentInChildren<SpriteRenderer>().enabled = enableSr;
                    screwed = false;
                }
            }
            // enableSr flips on each call, so unscrewed sprites alternate on and off. Rescheduling
            // stops once no screw is unscrewed.
            enableSr = !enableSr;
            if (!screwed) {
                Invoke("BlinkUnScrewed", 0.5f);
            }
        }
    }
}
