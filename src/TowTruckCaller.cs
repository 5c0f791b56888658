using UnityEngine;

namespace Zalmera
{
    /// <summary>
    /// Tow-truck call button. It blinks green once a tyre goes flat; a tap while it blinks sends
    /// the tow truck for the broken car.
    /// </summary>
    public class TowTruckCaller : MonoBehaviour
    {
        public TowTruck towTruck;
        public SpriteRenderer greenLightButton;
        /// <summary>
        /// Set by the tap; TowTruck clears it once it has found the broken car.
        /// </summary>
        public bool pressed;

        PickController pc;
        bool isBlinking;

        void Start()
        {
            pc = GetComponent<PickController>();
            pc.OnMouseDown += HandleMouseDown;
        }

        public void StartGreenBlinking()
        {
            isBlinking = true;
            CancelInvoke("GreenLightBlinking");
            // The light flips every 0.4 s until the button is tapped.
            InvokeRepeating("GreenLightBlinking", 0f, .4f);
        }

        void GreenLightBlinking()
        {
            greenLightButton.enabled = !greenLightButton.enabled;
        }

        void HandleMouseDown()
        {
            if (isBlinking)
            {
                isBlinking = false;
                CancelInvoke("GreenLightBlinking");
                greenLightButton.enabled = false;

                pressed = true;
                towTruck.towCaller = this;
                towTruck.BeginTowJob();
            }
        }
    }
}
