/*
 * Turns a PickController release into a scene change through ScreenManager, unless the menu canvas
 * restores or is visible. Before switching, it invokes OnButtonPress and, when a GoToPosition is
 * present, moves the navigator of every Road scene. Over lets hovering fire the same press.
 */
using System;
using UnityEngine;

namespace Zalmera
{
	[RequireComponent(typeof(PickController))]
	public class ButtonGoToScene : MonoBehaviour
	{
		public Action OnButtonPress;
		public Scene.Type GoToScene;
		public float screenPos = 0.5f;

		PickController pc;

		void Start()
		{
			GameManager.Instance.buttons.Add (this);
			pc = GetComponent<PickController>();
			pc.OnMouseUp += HandleMouseUp;
		}

		void HandleMouseUp()
		{
			if (MenuCanvas.Instance.Restore () || MenuCanvas.Instance.IsVisible)
				return;
			if (OnButtonPress != null)
				OnButtonPress ();
			if (GetComponent<GoToPosition>() != null)
			{
				foreach (var item in ScreenManager.Instance.Scenes)
				{
					if (item.currentScene == Scene.Type.Road)
					{
						item.Navigator.localPosition = GetComponent<GoToPosition>().navigatorPosition;
					}
				}
			}
			GoToNextScene ();
		}

		public void GoToNextScene() {
			ScreenManager.Instance.GoToScene (GoToScene, screenPos);
		}

		float OverTimer;
		float LastOverTime;

		/// <summary>
		/// Call once per frame while hovering. A gap of more than 0.5 s restarts the timer, and at
		/// 0.8 s of accumulated time the press fires and the timer clears. Nothing happens while
		/// this button's PickController is topmost.
		/// </summary>
		public void Over() {
			if (InputManager.Instance.TopMost == pc)
			{
				return;
			}
			if (Time.time - LastOverTime > 0.5f)
				OverTimer = 0;
			LastOverTime = Time.time;
			OverTimer += Time.deltaTime;
			if (OverTimer >= 0.8f)
			{
				OverTimer = 0;
				HandleMouseUp ();
			}
		}
	}
}
