/*
 * Scrolls a shelf of sticker pairs when its arrow PickControllers are pressed. The shelf's first
 * child slides to a position set by shelfPosition, and only the pairs near that position stay
 * active. isMoving blocks new presses while a slide runs, and the pressed arrow's sprite is shown
 * during the slide.
 */
using UnityEngine;
using System.Collections;
using Zalmera;

namespace Zalmera
{
	public class StickerShelf : MonoBehaviour
	{
		public PickController leftArrow;
		public PickController rightArrow;
		public GameObject[] stickerPairs;
		public AudioClip clickSound;
		SpriteRenderer leftArrowSr;
		SpriteRenderer rightArrowSr;

		public int shelfPosition;
		public int limitCount = 4;

		bool isMoving;

		private void Start ()
		{
			leftArrow.OnMouseDown += HandleLeftMouseDown;
			rightArrow.OnMouseDown += HandleRightMouseDown;
			leftArrowSr = leftArrow.GetComponentInChildren<SpriteRenderer>();
			rightArrowSr = rightArrow.GetComponentInChildren<SpriteRenderer>();
		}

		void HandleLeftMouseDown ()
		{
			if(!isMoving)
			{
				// The left arrow raises shelfPosition up to 6. The right arrow lowers it only
				// while it is above limitCount.
				if(shelfPosition < 6)
				{
					SoundManager.Instance.Play (SoundManager.SoundType.Effect, clickSound.name, 1, false, false, true);
					shelfPosition ++;
					StartCoroutine(StickersSliding(true));
					ActivateTheStickers();
				}
			}
		}

		public void HandleRightMouseDown ()
		{
			if(shelfPosition > limitCount)
			{
				if(!isMoving)
				{
					if(shelfPosition > 0)
					{
						SoundManager.Instance.Play (SoundManager.SoundType.Effect, clickSound.name, 1, false, false, true);
						shelfPosition --;
						StartCoroutine(StickersSliding(false));
						ActivateTheStickers();
					}
				}
			}
		}

		void ActivateTheStickers ()
		{
			for (int i=0; i< stickerPairs.Length; i++)
			{
				
				// Pairs from shelfPosition - 1 through shelfPosition + 3 stay active. For example,
				// at position 4, pairs 3 to 7 are shown.
				if(i <= (shelfPosition+3) && i >= (shelfPosition-1))
				{
					stickerPairs[i].SetActive(true);
				}
				else
				{
					stickerPairs[i].SetActive(false);
				}
			}
		}

		IEnumerator StickersSliding (bool toLeft)
		{
			if(toLeft)
			{
				leftArrowSr.enabled = true;
			}
			else
			{
				rightArrowSr.enabled = true;
			}
			isMoving = true;
			Transform shelfs = transform.GetChild(0);
			Vector3 from = shelfs.localPosition;
			// Each step moves the shelf 2.57 units left. For example, position 4 targets x =
			// -10.28.
			Vector3 to = new Vector3(-shelfPosition * 2.57f, 0.72f, 0);
			float count = 0;
			// count grows by 0.05 each frame, so a slide takes about 20 frames however long those
			// frames are.
			while(count <= 1)
			{
				count += 0.05f;
				shelfs.localPosition = Vector3.Lerp(from, to, count);
				yield return null;
			}
			isMoving = false;
			leftArrowSr.enabled = false;
			rightArrowSr.enabled = false;
		}
		
		public void SetShelPosition ()
		{
			// Snaps to limitCount without animating. SetShelPositionNext snaps to one past it.
			shelfPosition = limitCount;
			transform.GetChild(0).localPosition = new Vector3(-shelfPosition * 2.57f, 0.72f, 0);
			ActivateTheStickers();
		}

		public void SetShelPositionNext ()
		{
			shelfPosition = limitCount + 1;
			transform.GetChild(0).localPosition = new Vector3(-shelfPosition * 2.57f, 0.72f, 0);
			ActivateTheStickers();
		}
	}
}
