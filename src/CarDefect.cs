using UnityEngine;

namespace Zalmera
{
    /// <summary>
    /// One fault of a car. Its sign is the first SpriteRenderer on this object or its children
    /// (the scratch, the gas mark); the tools set defectFixed or call DefectFixed.
    /// </summary>
    public class CarDefect : MonoBehaviour
    {
        public bool defectFixed;
        /// <summary>
        /// Repair progress from 0 to 1, kept here so a repair left halfway resumes (OilCan).
        /// </summary>
        public float fixingTime;
        /// <summary>
        /// Mirrors GasDefectController.isFilled for the gas defect.
        /// </summary>
        public bool gasIsFull;

        public void DefectFixed()
        {
            defectFixed = true;
            DisableSprite();
        }

        public void DisableSprite()
        {
            GetComponentInChildren<SpriteRenderer>().enabled = false;
        }
    }
}
