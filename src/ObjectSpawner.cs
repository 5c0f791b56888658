using UnityEngine;
using System.Collections;

namespace Zalmera
{
    [RequireComponent(typeof(PickController))]
    public class ObjectSpawner : MonoBehaviour
    {
        public System.Action<GameObject> OnObjSpawn;

        public PickController[] prefabToSpawn;
        /// <summary>
        /// Selects prefab randomly, if not selects in order
        /// </summary>
        public bool random;
        /// <summary>
        /// Infinite stack of prefabs
        /// </summary>
        public bool infiniteStack;
        /// <summary>
        /// Generate prefab if the objects was destroyed
        /// </summary>
        public bool spawnWhenDistoryed;
        /// <summary>
        /// Generates the prefab in the palm of the player
        /// </summary>
        public bool generateInHand;
        /// <summary>
        /// Generates only if the box is empty
        /// </summary>
        public bool spawnOnlyIfEmpty;
        /// <summary>
        /// Checks of a specified time doesn't exists any prefab in its children
        /// </summary>
        public float respawnTimer;
        /// <summary>
        /// Delays all spawn animations
        /// </summary>
        public float spawnDelay;
        /// <summary>
        /// Cooldown will not let the object spawn for a specified time
        /// </summary>
        public float cooldown;
        /// <summary>
        /// Nr of objects you wana spawn
        /// </summary>
        public int nrOfSpawns;
        /// <summary>
        /// This object is for spawning child objects in managable layers
        /// </summary>
        public Transform generateInThis;
        /// <summary>
        /// Object spawn offset on its position
        /// </summary>
        public Vector3 offset;
        private PickController pc;
        private Container container;
        private int objectIndexToGenerated;
        public GameObject spawnedObj
        {
            get;
            set;
        }
        /// <summary>
        /// Registers the spawner with the game manager and hooks up the mouse events
        /// </summary>
        void Start()
        {
            GameManager.Instance.allObjectSpawners.Add(this);
            objectIndexToGenerated = 0;
            pc = GetComponent<PickController>();
            pc.OnMouseDown += HandleMouseDown;
            if (generateInThis == null)
                generateInThis = transform;
            container = generateInThis.GetComponent<Container>();

            // An object placed in the box in the scene gets the same hooks as a spawned one. Only
            // the first child is checked.
            if (generateInThis.childCount > 0 && spawnWhenDistoryed && generateInThis.GetChild(0).GetComponent<PickController>() != null)
            {
                spawnedObj = generateInThis.GetChild(0).gameObject;
                spawnedObj.GetComponent<PickController>().OnSelfDestroy += HandleOnSelfDestroy;
            }
            if (generateInThis.childCount > 0 && spawnOnlyIfEmpty && generateInThis.GetChild(0).GetComponent<PickController>() != null)
            {
                spawnedObj = generateInThis.GetChild(0).gameObject;
                spawnedObj.GetComponent<PickController>().OnMouseDown += HandleObjMouseDown;
            }
        }

        IEnumerator StartCooldown()
        {
            onCooldown = true;
            yield return new WaitForSeconds(cooldown);
            onCooldown = false;
        }

        /// <summary>
        /// Mouse Down that calls the method with a delayed time based on the timer
        /// </summary>
        void HandleMouseDown()
        {
            // Invoke looks the method up by its name string, so renaming DelayedHandleMouseDown or
            // RetrySpawn breaks the call without a compile error.
            Invoke("DelayedHandleMouseDown", spawnDelay);
        }

        void HandleOnSelfDestroy()
        {
            Invoke("RetrySpawn", respawnTimer);
        }

        void HandleObjMouseDown()
        {
            // Unsubscribes so one pick starts only one refill timer. The next generated object
            // subscribes again.
            if (spawnedObj != null)
                spawnedObj.GetComponent<PickController>().OnMouseDown -= HandleObjMouseDown;
            Invoke("RetrySpawn", respawnTimer);
        }

        /// <summary>
        /// Polls every respawnTimer seconds until generateInThis has no children, then spawns
        /// through the normal delayed path so all guards still apply.
        /// </summary>
        void RetrySpawn()
        {
            if (generateInThis.childCount > 0)
               HandleOnSelfDestroy();
            else
               HandleMouseDown();
        }

        /// <summary>
        /// Generate prefab on mouse position
        /// </summary>
        void AttacheToMouse()
        {
            GeneratePrefab();
            spawnedObj.transform.position = new Vector3(InputManager.Instance.GetMousePosition.x, InputManager.Instance.GetMousePosition.y, 0);
            // Makes the new item the top object and presses it, so it is already held during the
            // same touch.
            InputManager.Instance.TopMost = spawnedObj.GetComponent<PickController>();
            spawnedObj.GetComponent<PickController>().MouseDown();
        }

        /// <summary>
        /// Generates prefab in the scene
        /// </summary>
        public void GeneratePrefab()
        {
            if (random)
            {
                // The int overload excludes the upper bound, giving 0 to Length-1. An empty
                // prefabToSpawn makes the indexing below throw.
                objectIndexToGenerated = Random.Range(0, prefabToSpawn.Length);
            }
            spawnedObj = Instantiate(prefabToSpawn[objectIndexToGenerated].gameObject);

            spawnedObj.GetComponent<PickController>().SetSortingOrderTo(transform.GetComponent<OverriderSortOrder>().sortingOrder,
                transform.GetComponent<OverriderSortOrder>().sortingLayerName.ToString());

            if (spawnedObj != null)
                spawnedObj.GetComponent<PickController>().OnMouseDown -= HandleObjMouseDown;
            if (generateInThis != null)
            {
                spawnedObj.transform.SetParent(generateInThis);
            }
            else
                spawnedObj.transform.SetParent(transform);
            // Set after parenting, so offset is relative to the parent.
            spawnedObj.transform.localPosition = offset;
            if (sound != null)
                SoundManager.Instance.Play(SoundManager.SoundType.Effect, sound.name);
            if (spawnOnlyIfEmpty)
                spawnedObj.GetComponent<PickController>().OnMouseDown += HandleObjMouseDown;
            if (spawnWhenDistoryed)
                spawnedObj.GetComponent<PickController>().OnSelfDestroy += HandleOnSelfDestroy;
        }
        public AudioClip sound;
        bool onCooldown;
        void DelayedHandleMouseDown()
        {
            // A spawn is skipped when the finite count is used up, when a container that takes one
            // object already holds one (unless the item goes to the hand), when spawnOnlyIfEmpty
            // finds any child, or while the cooldown runs.
            if ((nrOfSpawns == 0 && !infiniteStack) || (container!=null && !container.AcceptMultipleObj && !container.IsEmpty && !generateInHand) || (spawnOnlyIfEmpty && generateInThis.childCount > 0) || onCooldown)
                return;
            // StartCoroutine runs up to the first yield at once, so onCooldown is already true
            // before the spawn below and blocks any other delayed call in that window.
            if (cooldown > 0f)
                StartCoroutine(StartCooldown());
            if (generateInHand)
                AttacheToMouse();
            else
                GeneratePrefab();
            if (!infiniteStack)
                nrOfSpawns--;
            // With 3 prefabs the order runs 0, 1, 2, 0. In random mode this index is overwritten
            // before its next use.
            objectIndexToGenerated++;
            if (objectIndexToGenerated == prefabToSpawn.Length)
                objectIndexToGenerated = 0;
            if (OnObjSpawn != null)
            {
                OnObjSpawn(spawnedObj);
            }
        }

    }
}
