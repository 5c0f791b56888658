using System.Collections.Generic;
using UnityEngine;

namespace Zalmera
{
    /// <summary>
    /// Room navigation: moves the main camera between the rooms in Scenes, keeps it within the
    /// room's Left and Right, and plays each room's music.
    /// </summary>
    public class ScreenManager : MonoBehaviour
    {
        public static ScreenManager Instance;

        public List<Scene> Scenes = new List<Scene>();

        public Scene.Type SelectedScene
        {
            get;
            private set;
        }

        // The room whose music plays; none before the first GoToScene.
        Scene playing;

        void Awake()
        {
            Instance = this;
        }

        void Start()
        {
            foreach (var s in Scenes)
            {
                s.controller = SoundManager.Instance.Init(SoundManager.SoundType.Music, s.sceneClip ? s.sceneClip.name : "no sound", s.volume, s.Loop);
            }
        }

        /// <summary>
        /// Shows the room with its Navigator at screenPos across the screen (0 = left edge,
        /// 0.5 = centre, 1 = right edge), the view kept within the room's Left and Right. Then
        /// the room's music replaces the previous room's and OnLoadScene fires.
        /// </summary>
        public void GoToScene(Scene.Type scene, float screenPos)
        {
            Scene room = FindScene(scene);
            Transform cam = Camera.main.transform;
            float x = room.Navigator.position.x + (0.5f - screenPos) * Camera2D.Instance.Width;
            cam.position = new Vector3(ClampToRoom(x, room), cam.position.y, cam.position.z);

            SelectedScene = scene;

            if (room != playing)
            {
                if (playing != null)
                    playing.controller.Stop();
                room.controller.Play();
                playing = room;
            }

            if (EventsManager.Instance.OnLoadScene != null)
                EventsManager.Instance.OnLoadScene(scene);
        }

        /// <summary>
        /// Scrolls the room by delta: the room moves by delta on the screen, so the camera moves
        /// the other way (a finger at the left edge passes +x and sees more of the left).
        /// The view stays within the selected room's Left and Right.
        /// </summary>
        public void ScreenScroll(Vector3 delta)
        {
            Transform cam = Camera.main.transform;
            Vector3 p = cam.position - delta;
            cam.position = new Vector3(ClampToRoom(p.x, FindScene(SelectedScene)), p.y, p.z);
        }

        // Camera centre x kept so that the visible width stays between Left and Right.
        float ClampToRoom(float x, Scene room)
        {
            float half = Camera2D.Instance.Width / 2f;
            return Mathf.Clamp(x, room.Left.position.x + half, room.Right.position.x - half);
        }

        // The last entry of that type wins, as the callers that search Scenes do.
        Scene FindScene(Scene.Type type)
        {
            Scene found = null;
            foreach (var s in Scenes)
            {
                if (s.currentScene == type)
                    found = s;
            }
            return found;
        }
    }
}
