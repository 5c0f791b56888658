/*
 * Component whose Start is empty, so it adds no runtime behaviour.
 */
using UnityEngine;

namespace Zalmera
{
    public class MudArea : MonoBehaviour
    {
        private void Start()
        {
        }
    }
}
