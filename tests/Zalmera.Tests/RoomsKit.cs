using System.Linq;
using UnityEngine;

namespace Zalmera.Tests
{
	public abstract partial class SceneTest
	{
		/// <summary>
		/// Two rooms as a scene holds them: MainMenu from x -10 to 10 (navigator 0), Garage from 20 to 60
		/// (navigator 40, music "garage_music"); a MenuCanvas with its menu and one panel closed.
		/// Call Managers first; the rooms' music controllers exist after the first frame.
		/// </summary>
		protected ScreenManager Rooms(AudioClip garageMusic = null)
		{
			var root = Obj("Rooms");
			var screens = root.AddComponent<ScreenManager>();
			screens.Scenes.Add(Room(Scene.Type.MainMenu, -10, 10, 0, root.transform));
			var garage = Room(Scene.Type.Garage, 20, 60, 40, root.transform);
			garage.sceneClip = garageMusic;
			screens.Scenes.Add(garage);

			var canvas = root.AddComponent<MenuCanvas>();
			canvas.menu = Obj("Menu", default(Vector3), root.transform);
			canvas.panels.Add(Obj("Settings panel", default(Vector3), root.transform));
			Wake(root);
			return screens;
		}

		static Scene Room(Scene.Type type, float left, float right, float navigator, Transform parent)
		{
			return new Scene {
				currentScene = type,
				Left = Obj(type + " left", new Vector3(left, 0, 0), parent).transform,
				Right = Obj(type + " right", new Vector3(right, 0, 0), parent).transform,
				Navigator = Obj(type + " navigator", new Vector3(navigator, 0, 0), parent).transform,
			};
		}

		/// <summary>A tap target on L_PICK that does not move when pressed (buttons, switches).</summary>
		protected static PickController Button(string name, Vector3 position)
		{
			var pc = Item(name, position);
			pc.disableMove = true;
			return pc;
		}

		/// <summary>The audio source of that clip under root (the SoundManager when none is given).</summary>
		protected static AudioSource Source(string clipName, Component root = null)
		{
			root = root ?? SoundManager.Instance;
			return root.GetComponentsInChildren<AudioSource>(true).LastOrDefault(s => s.clip != null && s.clip.name == clipName);
		}

		protected static bool IsPlaying(string clipName, Component root = null)
		{
			root = root ?? SoundManager.Instance;
			return root.GetComponentsInChildren<AudioSource>(true).Any(s => s.clip != null && s.clip.name == clipName && s.isPlaying);
		}
	}
}
