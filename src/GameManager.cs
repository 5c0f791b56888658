using System.Collections.Generic;
using UnityEngine;

namespace Zalmera
{
    /// <summary>
    /// Registry of the room buttons and object spawners; each adds itself in its Start.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        public static GameManager Instance;

        public List<ButtonGoToScene> buttons = new List<ButtonGoToScene>();
        public List<ObjectSpawner> allObjectSpawners = new List<ObjectSpawner>();

        void Awake()
        {
            Instance = this;
        }
    }
}
