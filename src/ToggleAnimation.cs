/*
 * Turns the object into a two-state toggle that its PickController's taps drive. Each tap flips
 * closed and plays AnimatinName1 when leaving the closed state or AnimatinName2 when returning to
 * it, unless dontAnimate is set. It then stops the other state's sound, plays this state's sound
 * and raises OnToggled. Start must run first, because it finds the PickController and the Animator
 * and builds both sound controllers through SoundManager.Init.
 */
using System;
using UnityEngine;


namespace Zalmera
{
	public class ToggleAnimation : MonoBehaviour
	{
		PickController pc;

		AudioController ac1;
		AudioController ac2;
		public bool closed = true;
		/// <summary>
		/// While set, a tap still flips closed and plays the sound, but no animation is played.
		/// </summary>
		public bool dontAnimate;
		public Animator Anim = null;
		public string AnimatinName1;
		public string AnimatinName2;
		public AudioClip sound1;
		public AudioClip sound2;
		public bool loopTheSound;

		/// <summary>
		/// Raised after each flip; closed already holds the new state.
		/// </summary>
		public Action OnToggled;

		void Start()
		{
			pc = GetComponent<PickController>();

			if (Anim == null)
			{
				Anim = GetComponent<Animator>();
			}

			pc.OnMouseDown += HandleMouseDown;

			// With loopTheSound set, both sounds loop and their sources sit under this object.
			// Otherwise they play once from sources under the SoundManager. A missing clip passes
			// "no sound", which gives a controller that stays silent.
			if (loopTheSound)
			{
				ac1 = SoundManager.Instance.Init(SoundManager.SoundType.Effect, sound1 != null ? sound1.name : "no sound", 1f, true, transform, true);
				ac2 = SoundManager.Instance.Init(SoundManager.SoundType.Effect, sound2 != null ? sound2.name : "no sound", 1f, true, transform, true);
			}
			else
			{
				ac1 = SoundManager.Instance.Init(SoundManager.SoundType.Effect, sound1 != null ? sound1.name : "no sound", 1f, false, null, false);
				ac2 = SoundManager.Instance.Init(SoundManager.SoundType.Effect, sound2 != null ? sound2.name : "no sound", 1f, false, null, false);
			}
		}

		public void HandleMouseDown ()
		{
			if (closed)
			{
				closed = false;
				if (!dontAnimate)
				{
					Anim.Play(AnimatinName1);
				}
				if (ac2 != null)
				{
					ac2.Stop();
				}
				ac1.Play();
			}
			else
			{
				closed = true;
				if (!dontAnimate)
				{
					Anim.Play(AnimatinName2);
				}
				if (ac1 != null)
				{
					ac1.Stop();
				}
				ac2.Play();
			}

			if (OnToggled != null)
			{
				OnToggled();
			}
		}
	}
}
