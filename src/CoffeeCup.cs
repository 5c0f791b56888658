/*
 * Models a cup that FillCup fills and that is drunk by dragging it over a CharMouth container. The
 * fill fades in the coffee sprite over one second, plays steam for ten seconds and sets
 * currentState to 1. Keeping the ray point on the mouth for 0.5 s runs Consume, which hides the
 * coffee and stops the steam. A cap in the child container picks which particle system plays.
 * Landing on the ground schedules self-destruction after 120 s, and picking the cup up cancels it.
 */
using UnityEngine;
using System.Collections;

namespace Zalmera
{
	public class CoffeeCup : MonoBehaviour
	{
		public SpriteRenderer fullCup;
		public ParticleSystem psWithoutCap;
		public ParticleSystem psWithCap;
		public Vector2 offset;
		public LayerMask layerMask;
		public bool isFilled;
		public bool isCapOnIt;
		/// <summary>
		/// -1 means empty. A fill sets 1 and each Consume lowers it by one; drinking is allowed
		/// while it is above 0, so once per fill.
		/// </summary>
		int currentState = -1;
		public AudioClip sound;

		PickController pc;
		Container con;
		Container mouth;
		bool psIsOff;

		void Start()
		{
			pc = GetComponent<PickController>();
			pc.OnMouseDown += HandleMouseDown;
			pc.OnMouseDrag += HandleMouseDrag;
			pc.OnMouseUp += HandleMouseUp;
			pc.OnHitGround += HandleHitGround;

			con = GetComponentInChildren<Container>();
			con.OnReceivedObject += HandleReceivedObject;
			con.OnRemovedObject += HandleRemovedObject;
		}

		void HandleMouseDown ()
		{
			CancelInvoke("DestroyCup");
		}

		void HandleMouseDrag ()
		{
			// A zero-length ray only finds colliders on layerMask at the offset point.
			RaycastHit2D hit = Physics2D.Raycast((Vector2)transform.position + offset, Vector2.down, 0, layerMask);

			if (hit.transform != null && hit.transform.GetComponent<Container>() != null && hit.transform.GetComponent<Container>().tagName == TagName.CharMouth)
			{
				mouth = hit.transform.GetComponent<Container>();
			}
			else
			{
				mouth = null;
			}

			if (mouth != null)
			{
				// alreadyCalled allows one pending Consume at a time. Leaving the mouth or
				// releasing the cup cancels it through StopDrinking, so drinking needs 0.5 s of
				// unbroken contact.
				if (!alreadyCalled)	
				{
					alreadyCalled = true;

					// An empty cup (currentState -1 or 0) schedules nothing, yet alreadyCalled
					// stays set until StopDrinking.
					if (currentState > 0)
					{
						Invoke("Consume", 0.5f);
					}
				}
			}
			else
			{
				StopDrinking();
			}
		}

		void Consume()
		{
			currentState -= 1;
			fullCup.color = new Color(1, 1, 1, 0);
			SoundManager.Instance.Play(SoundManager.SoundType.Effect, sound != null ? sound.name : "no sound", 1f, false, false, true, 0, null, false);
			alreadyCalled = false;

			psWithoutCap.Stop();
			psWithCap.Stop();

			isFilled = false;
		}

		bool alreadyCalled;

		void StopDrinking()
		{
			CancelInvoke("Consume");
			alreadyCalled = false;
		}

		void HandleMouseUp ()
		{
			StopDrinking();
		}

		void HandleReceivedObject (PickController pkc)
		{
			isCapOnIt = true;
			// StopPs sets psIsOff after ten seconds, and from then on cap changes do not restart
			// the steam.
			if (isFilled && !psIsOff)
			{
				psWithCap.Play();
				psWithoutCap.Stop();
			}
		}

		void HandleRemovedObject (PickController pkc)
		{
			isCapOnIt = false;
			if (isFilled && !psIsOff)
			{
				psWithoutCap.Play();
				psWithCap.Stop();
			}
		}


		void HandleHitGround (Collision2D coll)
		{
			// Each landing adds another pending call, and HandleMouseDown's CancelInvoke removes
			// all of them.
			Invoke("DestroyCup", 120f);
		}

		void DestroyCup ()
		{
			pc.SelfDestroy();
		}



		public void FillCup()
		{
			StartCoroutine(CoffeeFade());
		}

		void StopPs()
		{
			psWithCap.Stop();
			psWithoutCap.Stop();
			psIsOff = true;
		}

		IEnumerator CoffeeFade()
		{
			float endTime = Time.time + 1f;
			while (Time.time <= endTime)
			{
				// Alpha equals the time elapsed, so 0.3 s in it is 0.3; after the loop it is
				// forced to 1.
				fullCup.color = new Color(1, 1, 1, 1 - (endTime - Time.time));
				yield return null;
			}
			fullCup.color = new Color(1, 1, 1, 1);



			isFilled = true;
			psWithoutCap.Play();
			psIsOff = false;
			// Cancels an earlier StopPs so a refill gets the full ten seconds of steam.
			CancelInvoke("StopPs");
			Invoke("StopPs", 10f);
			currentState = 1;
		}

	}
}
