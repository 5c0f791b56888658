/*
 * The first release of the tray enables the hotdog container's BoxCollider2D. alreadyCalled makes
 * this happen once, so later releases never touch that collider.
 */
using UnityEngine;


namespace Zalmera
{
    public class FoodTray : MonoBehaviour
    {
        public Container hotdogContainer;

        PickController pc;

        void Start()
        {
            pc = GetComponent<PickController>();

            pc.OnMouseUp += HandleMouseUp;
        }

        bool alreadyCalled;

        void HandleMouseUp()
        {
            if (!alreadyCalled)
            {
                hotdogContainer.GetComponent<BoxCollider2D>().enabled = true;
                alreadyCalled = true;
            }
        }

    }

}
