using System;
using UnityEngine;

namespace Zalmera
{
    /// <summary>
    /// Game-wide events: OnLoadScene fires with the room that ScreenManager has just shown.
    /// </summary>
    public class EventsManager : MonoBehaviour
    {
        public static EventsManager Instance;

        public Action<Scene.Type> OnLoadScene;
        public Action OnClickGiftBox;
        public Action OnShowHeartsMenu;

        void Awake()
        {
            Instance = this;
        }
    }
}
