/*
 * Holds sorting values set in the Inspector: an order, an offset and a layer picked from the enum.
 * It contains no logic.
 */
using UnityEngine;
namespace Zalmera 
{
    public class OverriderSortOrder : MonoBehaviour
    {
        public enum sortNameType : int
        {
            S_PICK,
            Default,
            S_ACTIVE,
            S_DRAG,
            S_LIGHT,
            S_UI,
        }
        public int sortingOrder;
        public int orderOffset;
        public sortNameType sortingLayerName;
    }
}
