using UnityEngine;

namespace Zalmera
{
    public class Camera2D : MonoBehaviour
    {
        public static Camera2D Instance;

        /// <summary>
        /// Visible world width of the main (orthographic) camera.
        /// </summary>
        public float Width
        {
            get { return 2f * Camera.main.orthographicSize * Camera.main.aspect; }
        }

        void Awake()
        {
            Instance = this;
        }
    }
}
