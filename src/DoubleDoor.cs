using UnityEngine;

namespace Zalmera
{
    /// <summary>
    /// Dealership exit door, opened when a car is driven toward the exit.
    /// </summary>
    public class DoubleDoor : MonoBehaviour
    {
        public bool open;
        public Animator Anim = null;
        public string openAnimationName;

        void Start()
        {
            // Falls back to this object's own Animator when none is set in the inspector.
            if (Anim == null)
            {
                Anim = GetComponent<Animator>();
            }
        }

        /// <summary>
        /// CarController calls this on every drag frame near the exit, so the animation starts
        /// only once.
        /// </summary>
        public void OpenTheDoors()
        {
            if (!open)
            {
                open = true;
                Anim.Play(openAnimationName);
            }
        }
    }
}
