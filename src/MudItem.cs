using UnityEngine;

namespace Zalmera
{
    /// <summary>
    /// Carries no behaviour; the component only marks the object.
    /// </summary>
    public class MudItem : MonoBehaviour
    {
        // Start is called before the first frame update
        void Start()
        {

        }
    }
}
