using System.Collections.Generic;
using UnityEngine;

namespace Zalmera
{
    /// <summary>
    /// The menu over the rooms. While its menu shows, room buttons ignore taps; a tap while one of
    /// its panels is open only closes the panel (Restore).
    /// </summary>
    public class MenuCanvas : MonoBehaviour
    {
        public static MenuCanvas Instance;

        /// <summary>
        /// The menu that covers the rooms.
        /// </summary>
        public GameObject menu;
        /// <summary>
        /// Panels opened from the canvas; Restore closes them.
        /// </summary>
        public List<GameObject> panels = new List<GameObject>();

        public bool IsVisible
        {
            get { return menu.activeSelf; }
        }

        void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Brings the canvas back to its resting state by closing its open panels. True when one
        /// was open.
        /// </summary>
        public bool Restore()
        {
            bool restored = false;
            foreach (var panel in panels)
            {
                if (panel.activeSelf)
                {
                    panel.SetActive(false);
                    restored = true;
                }
            }
            return restored;
        }
    }
}
