/*
 * Slides a characters panel in and out through the animator's isVisible flag, switching a camera
 * on with it. Drag and ShowOrHide keep a five-second timer that toggles the panel again on its
 * own.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Zalmera
{
	public class UICharactersPanel : MonoBehaviour {
		/// <summary>
		/// Set in Awake, so the most recently awakened panel is the one it holds.
		/// </summary>
		public static UICharactersPanel Instance;
		public Animator anim;
		public Transform Camera;
		public UnityEvent onShow;
		public UnityEvent onHide;
		void Awake()
		{
			Instance = this;
		}
		IEnumerator wait(float time)
		{
			yield return new WaitForSeconds(time);
			if (onShow != null)
				onShow.Invoke();
		}

		IEnumerator waitForDisable()
		{
			yield return new WaitForEndOfFrame();
			Camera.gameObject.SetActive(false);
		}

		void Start(){
			// Turns the camera off after the first frame has finished.
			StartCoroutine("waitForDisable");
		}

		public void Drag()
		{
			// Each drag restarts the five-second countdown to the next toggle.
			CancelInvoke("ShowOrHide");
			Invoke("ShowOrHide" ,5f);
		}

		public void ShowOrHide(){
			CancelInvoke("ShowOrHide");
			if(!(anim.GetBool("isVisible"))){
				Camera.gameObject.SetActive(true);
				// onShow fires after the length of the animator's current state.
				StartCoroutine(wait(anim.GetCurrentAnimatorStateInfo(0).length));
				anim.Play("show");
				anim.SetBool("isVisible",true);
				// Showing schedules an automatic hide five seconds later.
				Invoke("ShowOrHide" ,5f);
			}
			else{
				Camera.gameObject.SetActive(false);
				if (onHide != null)
					onHide.Invoke();
				anim.SetBool("isVisible",false);
			}
		}

		/// <summary>
		/// Show and Hide leave the pending timer untouched.
		/// </summary>
		public void Show()
		{
			Camera.gameObject.SetActive(true);
			anim.Play("show");
			anim.SetBool("isVisible",true);
		}

		public void Hide()
		{
			Camera.gameObject.SetActive(false);
			anim.Play("hide");
			anim.SetBool("isVisible",false);
		}
	}
}
