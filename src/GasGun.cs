using UnityEngine;

namespace Zalmera
{
    /// <summary>
    /// Carries no behaviour; the component only marks the object.
    /// </summary>
    public class GasGun : MonoBehaviour
    {
        // Start is called before the first frame update
        void Start()
        {

        }
    }
}
