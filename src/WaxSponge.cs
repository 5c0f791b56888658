/*
 * Sponge that rubs away a car scratch. While it is dragged over the Scratch held under carSocket,
 * it samples the mouse every 0.05 s. Enough movement plays the rub sound and runs ClearScratch,
 * which fades the scratch sprite. Once the sprite is fully faded, the checked screen shows, the
 * checked sound plays once per hold, the defect is reported fixed and the sprite is made opaque
 * again. The sponge shows inHandSprite while held.
 */
using UnityEngine;
using System.Collections;


namespace Zalmera
{
	public class WaxSponge : MonoBehaviour
	{
		public SpriteRenderer screen;
		public Sprite checkedScreen;
		public Sprite inHandSprite;
		public Transform carSocket;
		public CarScanner carScanner;
		public LayerMask layerMask;
		public AudioClip sound;
		public AudioClip checkedSound;
		/// <summary>
		/// Limits the rub sound to once per 0.3 s; SoundCanBeStarted clears it.
		/// </summary>
		bool alreadyPlayed;

		CarDefect defect;
		SpriteRenderer scratchSpriteRenderer;
		PickController pc;
		SpriteRenderer sr;
		Sprite onGroundSprite;
		
		Vector3 oldMousePosition;
		Vector3 newMousePosition;
		/// <summary>
		/// Allows one pending MovingMouse sample at a time.
		/// </summary>
		bool alreadyCalled;
		Scratch scratch;
		public float scratchAlpha;

		void Start()
		{
			pc = GetComponent<PickController>();
			sr = GetComponentInChildren<SpriteRenderer>();
			onGroundSprite = sr.sprite;

			pc.OnMouseDown += HandleMouseDown;
			pc.OnMouseDrag += HandleMouseDrag;
			pc.OnMouseUp += HandleMouseUp;
		}

		void HandleMouseDown ()
		{
			sr.sprite = inHandSprite;
		}
		
		/// <summary>
		/// Lets the checked sound play once until the sponge is released.
		/// </summary>
		bool soundPlayed;
		void HandleMouseDrag ()
		{
			// A zero-length RaycastAll returns every collider on layerMask at the sponge's point.
			RaycastHit2D[] hits = Physics2D.RaycastAll(transform.position, Vector2.down, 0, layerMask);

			scratch = null;
			
			foreach (RaycastHit2D hit in hits)
			{
				if (hit.transform.GetComponent<Scratch>() != null)
				{
					scratch = hit.transform.GetComponent<Scratch>();
					break;
				}
			}

			// Sampling starts only when the scratch under the sponge is the one in carSocket.
			// Otherwise nothing changes here and a fade already running goes on.
			if (carSocket.GetComponentInChildren<Scratch>() != null && carSocket.GetComponentInChildren<Scratch>() == scratch)
			{
		
				if (scratch != null)
				{
					if (!alreadyCalled)
					{
						oldMousePosition = InputManager.Instance.GetMousePosition;
						Invoke("MovingMouse", 0.05f);
						alreadyCalled = true;
					}
				}
				else
				{
	
					StopAllCoroutines();
				}
			}
		}

		void HandleMouseUp ()
		{
			soundPlayed = false;
			sr.sprite = onGroundSprite;
		}



		void MovingMouse()
		{
			newMousePosition = InputManager.Instance.GetMousePosition;

			// The sponge must travel over 0.03 units within the 0.05 s window or the fade stops.
			// One fade runs at a time: the new one goes on from the alpha the last one left.
			if (Vector3.Distance(oldMousePosition, newMousePosition) > 0.03f)
			{
				StartSound();
				StopAllCoroutines();
				StartCoroutine(ClearScratch());
			}
			else
			{
				StopAllCoroutines();
			}

			// Lets the next drag frame schedule a new sample.
			alreadyCalled = false;
		}



		IEnumerator ClearScratch()
		{
			if (scratch != null)
			{
				defect = scratch.GetComponentInParent<CarTest>().scratchDefect;
				scratchSpriteRenderer = defect.transform.GetComponentInChildren<SpriteRenderer>();

				scratchAlpha = scratchSpriteRenderer.color.a;
				// Lowers alpha by 0.05 per frame, so from 1 it takes about 20 frames.
				while (scratchSpriteRenderer.color.a > 0)
				{
					scratchAlpha -= 0.05f;
					scratchSpriteRenderer.color = new Vector4(1, 1, 1, scratchAlpha);
					yield return null;
				}

				screen.sprite = checkedScreen;

				if (!soundPlayed)
				{
					soundPlayed = true;
					SoundManager.Instance.Play(SoundManager.SoundType.Effect, checkedSound != null ? checkedSound.name : "no sound", 1f, false, false, true, 0, null, false);
					Invoke("DisableChecked", 3f);
				}

				alreadyCalled = false;

				// The defect is reported before the sprite returns to full opacity.
				defect.DefectFixed();

				scratchSpriteRenderer.color = Vector4.one;

				// Drops a pending sample and a pending sound reset, then allows the rub sound
				// again.
				CancelInvoke("MovingMouse");
				CancelInvoke("SoundCanBeStarted");
				alreadyPlayed = false;
			}
		}

		void DisableChecked ()
		{
			// Clears the screen only if it still shows the checked sprite, so a sprite set in
			// those 3 s stays.
			if (screen.sprite == checkedScreen)
			{
				screen.sprite = null;
			}
		}

		void StartSound ()
		{
			if (!alreadyPlayed)
			{
				SoundManager.Instance.Play(SoundManager.SoundType.Effect, this.sound.name, 1f, false, false, true, 0, null, false);
				alreadyPlayed = true;
				Invoke("SoundCanBeStarted", 0.3f);
			}
		}

		void SoundCanBeStarted ()
		{
			alreadyPlayed = false;
		}
	}
}
