/*
 * Runs a carousel of dolls with two arrow buttons. Only the previous, current and next dolls,
 * wrapping around the array, are active, spaced 3.8 units apart. An arrow click moves currentDoll
 * with wraparound, activates the neighbours and slides the three dolls over half a second. When
 * the slide ends only the current doll stays active. isMoving ignores clicks while a slide runs.
 */
using UnityEngine;
using System.Collections;


namespace Zalmera
{
	public class ClothArea : MonoBehaviour
	{
		public PickController leftArrow;
		public PickController rightArrow;

		public GameObject[] dolls;

		/// <summary>
		/// Index into dolls; the inspector sets the starting doll, and it must lie within the
		/// array.
		/// </summary>
		public int currentDoll;

		void Start()
		{
			leftArrow.OnMouseDown += HandleLeftMouseDown;
			rightArrow.OnMouseDown += HandleRightMouseDown;
			
			DeActivateDolls();
			// Places the three dolls at x offsets -3.8, 0 and +3.8 from this area, keeping each y
			// and setting z to 0.
			dolls[ValidatePosition(currentDoll - 1)].transform.position = new Vector3(transform.position.x - 3.8f, dolls[ValidatePosition(currentDoll - 1)].transform.position.y, 0);
			dolls[ValidatePosition(currentDoll)].transform.position = new Vector3(transform.position.x, dolls[ValidatePosition(currentDoll)].transform.position.y, 0);
			dolls[ValidatePosition(currentDoll + 1)].transform.position = new Vector3(transform.position.x + 3.8f, dolls[ValidatePosition(currentDoll + 1)].transform.position.y, 0);
		}

		bool isMoving;

		void HandleRightMouseDown ()
		{
			if (!isMoving)
			{
				// Wraps from the last doll to the first; with 5 dolls, 4 becomes 0.
				currentDoll++;
				if (currentDoll > dolls.Length - 1)
				{
					currentDoll = 0;	
				}

				ActivateDolls();
				SlideDolls(true);
			}
		}

		void HandleLeftMouseDown ()
		{
			if (!isMoving)
			{
				currentDoll--;
				if (currentDoll < 0)
				{
					currentDoll = dolls.Length - 1;	
				}

				ActivateDolls();
				SlideDolls(false);
			}
		}

		void ActivateDolls()
		{
			for (int i = 0; i < dolls.Length; i++)
			{
				dolls[i].SetActive(false);
			}

			for (int i = 0; i < dolls.Length; i++)
			{
					dolls[ValidatePosition(currentDoll - 1)].SetActive(true);

					dolls[ValidatePosition(currentDoll)].SetActive(true);

					dolls[ValidatePosition(currentDoll + 1)].SetActive(true);

			}
		}

		void DeActivateDolls()
		{
			for (int i = 0; i < dolls.Length; i++)
			{
				dolls[i].SetActive(false);
			}
			for (int i = 0; i < dolls.Length; i++)
			{
				dolls[ValidatePosition(currentDoll)].SetActive(true);
			}
		}

		/// <summary>
		/// Wraps one step past either end, which is all the callers pass. With 4 dolls, -1 becomes
		/// 3 and 4 becomes 0.
		/// </summary>
		int ValidatePosition(int pos)
		{
			if (pos > dolls.Length - 1) {
				pos = 0;
			} else if (pos < 0) {
				pos = dolls.Length - 1;	
			}

			return pos;
		}


		/// <summary>
		/// First puts the three dolls one slot off centre relative to the new currentDoll, then
		/// moves this doll 3.8 units. Right arrow (toLeft true): start offsets 0, 3.8 and 7.6,
		/// minus 3.8, give -3.8, 0 and 3.8. Left arrow: start offsets -7.6, -3.8 and 0, plus 3.8,
		/// give the same.
		/// </summary>
		IEnumerator SlideDoll (bool toLeft, Transform doll)
		{
			if (toLeft)
			{
				dolls[ValidatePosition(currentDoll - 1)].transform.position = new Vector3(transform.position.x, dolls[ValidatePosition(currentDoll - 1)].transform.position.y, 0);
				dolls[ValidatePosition(currentDoll)].transform.position = new Vector3(transform.position.x + 3.8f, dolls[ValidatePosition(currentDoll)].transform.position.y, 0);
				dolls[ValidatePosition(currentDoll + 1)].transform.position = new Vector3(transform.position.x + 7.6f, dolls[ValidatePosition(currentDoll + 1)].transform.position.y, 0);
			}
			else
			{
				dolls[ValidatePosition(currentDoll - 1)].transform.position = new Vector3(transform.position.x - 7.6f, dolls[ValidatePosition(currentDoll - 1)].transform.position.y, 0);
				dolls[ValidatePosition(currentDoll)].transform.position = new Vector3(transform.position.x - 3.8f, dolls[ValidatePosition(currentDoll)].transform.position.y, 0);
				dolls[ValidatePosition(currentDoll + 1)].transform.position = new Vector3(transform.position.x, dolls[ValidatePosition(currentDoll + 1)].transform.position.y, 0);
			}


			isMoving = true;
			float endTime = Time.time + 0.5f;

			Vector3 from = doll.localPosition;
			Vector3 to = toLeft ? doll.localPosition - new Vector3(3.8f, 0, 0) : doll.localPosition + new Vector3(3.8f, 0, 0);

			while (Time.time < endTime)
			{
				// The factor runs from 0 to 1 over 0.5 s. At 0.25 s, 0.25 s remain, so 1 - 0.25 *
				// 2 = 0.5. Lerp clamps the value for the first frame.
				doll.localPosition = Vector3.Lerp(from, to, (1 - (endTime - Time.time)* 2));
				yield return null;
			}
			// Snaps to the exact target because the last frame may stop short of it.
			doll.localPosition = to;

			isMoving = false;

			DeActivateDolls();

		}

		/// <summary>
		/// Starts one coroutine per visible doll, and each clears isMoving when it finishes.
		/// </summary>
		void SlideDolls (bool toLeft)
		{
			StartCoroutine(SlideDoll(toLeft, dolls[ValidatePosition(currentDoll - 1)].transform));
			StartCoroutine(SlideDoll(toLeft, dolls[ValidatePosition(currentDoll)].transform));
			StartCoroutine(SlideDoll(toLeft, dolls[ValidatePosition(currentDoll + 1)].transform));
		}

	}
}
