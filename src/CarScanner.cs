using System.Collections.Generic;
using UnityEngine;

namespace Zalmera
{
    /// <summary>
    /// Diagnostic scanner. Dropped into a car's ScannerSocket container, it lists that car's
    /// active, unfixed defects; taken out, the list empties.
    /// </summary>
    public class CarScanner : MonoBehaviour
    {
        public List<CarDefect> defects = new List<CarDefect>();

        PickController pc;

        void Start()
        {
            pc = GetComponent<PickController>();
            pc.OnWasAccepted += HandleWasAccepted;
            pc.OnWasRemoved += HandleWasRemoved;
        }

        void HandleWasAccepted(Container con)
        {
            if (con.tagName == TagName.ScannerSocket)
            {
                defects.Clear();
                // Only the defects made for this visit are active, so only they are found.
                foreach (CarDefect defect in con.GetComponentInParent<CarTest>().GetComponentsInChildren<CarDefect>())
                {
                    if (!IsFixed(defect))
                    {
                        defects.Add(defect);
                    }
                }
            }
        }

        void HandleWasRemoved(Container con)
        {
            if (con.tagName == TagName.ScannerSocket)
            {
                defects.Clear();
            }
        }

        void Update()
        {
            // The tools mark a defect fixed on the defect itself (OilCan, ElectronicDefect,
            // WaxSponge), so a fixed one is dropped here.
            defects.RemoveAll(IsFixed);
        }

        /// <summary>
        /// The gas defect never sets defectFixed: a full tank is its fix.
        /// </summary>
        bool IsFixed(CarDefect defect)
        {
            return defect.defectFixed || defect.gasIsFull;
        }
    }
}
