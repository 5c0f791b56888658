/*
 * Serializable per-scene settings: which scene it is, three transforms, and the background clip,
 * volume and loop flag, plus an audio controller hidden from the Inspector.
 */
using UnityEngine;

namespace Zalmera
{
    [System.Serializable]
    public class Scene
    { 
        /// <summary>
        /// Stored as a byte, so MainMenu is 0 and CarDealerShip is 6.
        /// </summary>
        public enum Type : byte
        {
            MainMenu,
            Garage,
            CarWashRoom,
            AutoSupply,
            GasMart,
            Road,
            CarDealerShip
        }
        public Type currentScene;
        public Transform Right;
        public Transform Left;
        public Transform Navigator;
        //Sound
        public AudioClip sceneClip;
        [HideInInspector]
        public AudioController controller;
        public float volume = 1f;
        public bool Loop = true;
    }
}
