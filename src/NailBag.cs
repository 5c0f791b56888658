/*
 * Keeps a spawned nail bag on a frozen sorting layer, destroys it after 60 seconds, and can hand
 * it to CarManager's trash container.
 */
using UnityEngine;

namespace Zalmera
{
    public class NailBag : MonoBehaviour
    {
        PickController pc;
        // Start is called before the first frame update
        void Start()
        {
            pc = GetComponent<PickController>();
            pc.onFreezeLayer = true;
            pc.SetSpritesSortingOrders();
            Invoke("DestroyObject", 60);
        }
        public void ContainerReceive()
        {
            CarManager.Instance.trashContainer.Receive(pc);
        }
        void DestroyObject() => pc.SelfDestroy();
    }
}
