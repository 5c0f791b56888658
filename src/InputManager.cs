using UnityEngine;

namespace Zalmera
{
    /// <summary>
    /// Turns the mouse into PickController presses, drags and releases. Each frame it reads
    /// button 0: a press picks the topmost PickController under the mouse on pickLayer, a held
    /// button drags it, a release lets it go.
    /// </summary>
    public class InputManager : MonoBehaviour
    {
        public static InputManager Instance;

        public LayerMask pickLayer;
        /// <summary>
        /// While true no press, drag or release is read.
        /// </summary>
        public bool Disable;

        /// <summary>
        /// The PickController being pressed or dragged; null when nothing is held.
        /// </summary>
        public PickController TopMost
        {
            get;
            set;
        }

        /// <summary>
        /// The mouse in world space. z is the camera's, as ScreenToWorldPoint gives it.
        /// </summary>
        public Vector3 GetMousePosition
        {
            get
            {
                return Camera.main.ScreenToWorldPoint(Input.mousePosition);
            }
        }

        void Awake()
        {
            Instance = this;
        }

        void Update()
        {
            if (Disable)
                return;

            if (Input.GetMouseButtonDown(0))
            {
                TopMost = FindTopMost();
                if (TopMost != null)
                    TopMost.MouseDown();
            }
            else if (Input.GetMouseButton(0) && TopMost != null)
            {
                TopMost.Drag(GetMousePosition);
            }

            // A drag handler may already have released the item through SimulateMUp.
            if (Input.GetMouseButtonUp(0) && TopMost != null)
                TopMost.MouseUp();
        }

        /// <summary>
        /// Releases the held item at once, as a real release would; its OnMouseUp has run when
        /// this returns.
        /// </summary>
        public void SimulateMUp()
        {
            if (TopMost != null)
                TopMost.MouseUp();
        }

        PickController FindTopMost()
        {
            PickController best = null;
            RaycastHit2D[] hits = Physics2D.RaycastAll(GetMousePosition, Vector2.zero, Mathf.Infinity, pickLayer);
            foreach (RaycastHit2D hit in hits)
            {
                PickController pc = hit.collider.GetComponentInParent<PickController>();
                if (pc != null && (best == null || pc.IsDrawnAbove(best)))
                    best = pc;
            }
            return best;
        }
    }
}
