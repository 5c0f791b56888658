/*
 * Shows or hides the hearts menu through the animator's isVisible flag, driven by EventsManager
 * events. Each show schedules an automatic hide three seconds later, and the menu is scaled to
 * zero in the main menu.
 */
using UnityEngine;

namespace Zalmera {
	public class UIHeartsMenu : MonoBehaviour {
		bool isVisible = false;
		Animator animator;

		void Start ()
		{
			animator = GetComponent<Animator>();
			EventsManager.Instance.OnLoadScene += HandleLoadScene;
			EventsManager.Instance.OnClickGiftBox += HandleClickGiftBox;
			EventsManager.Instance.OnShowHeartsMenu += HandleShowHeartsMenu;
		}

		void OnDestroy ()
		{
			EventsManager.Instance.OnLoadScene -= HandleLoadScene;
			EventsManager.Instance.OnClickGiftBox -= HandleClickGiftBox;
			EventsManager.Instance.OnShowHeartsMenu -= HandleShowHeartsMenu;
		}
		/// <summary>
		/// Handles the load scene.
		/// </summary>
		/// <param name="scene">Scene.</param>
		void HandleLoadScene(Scene.Type scene)
		{
			if (scene == Scene.Type.MainMenu)
			{
				// A scale of zero hides the menu in the main menu whatever state the animator is
				// in.
				transform.localScale = Vector3.zero;
			}
			else
			{
				transform.localScale = Vector3.one;
			}
		}

		public void HandleShowHeartsMenu ()
		{

			// Cancelling first means repeated show requests restart the three-second timer instead
			// of stacking.
			CancelInvoke("SetAnimation");
			isVisible = true;
			animator.SetBool("isVisible" ,isVisible );
			Invoke("SetAnimation" ,3f);
		}

		public void HandleClickGiftBox()
		{
			CancelInvoke("SetAnimation");
			// A click flips the menu; when that leaves it visible, a hide is scheduled three
			// seconds later.
			SetAnimation();
			if(isVisible)
				Invoke("SetAnimation" ,3f);
		}

		void SetAnimation()
		{
			isVisible = !isVisible;
			animator.SetBool("isVisible" ,isVisible);
		}
	}
}
