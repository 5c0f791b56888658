/*
 * When a released object hits the ground more than 3 units below where it was let go, this plays a
 * break sound, swaps its pieces for broken ones and fades them out before PickController destroys
 * it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Parse;

namespace Zalmera
{
	public class BrokeAndFade : MonoBehaviour
	{
		public SpriteRenderer capSr;
		public List<SpriteRenderer> brokenPieces = new List<SpriteRenderer> ();
		public List<GameObject> oldPieces = new List<GameObject> ();
		public AudioClip brakeSound;
		PickController pc;
		float yPos;
		bool isEmpty;

		private void Start ()
		{
			pc = GetComponent<PickController>();
			pc.OnMouseUp += HandleMouseUp;
			pc.OnHitGround += HandleHitGround;
		}

		void HandleMouseUp ()
		{
			yPos = transform.position.y;
		}

		void HandleHitGround (Collision2D coll)
		{
			// yPos is taken at mouse up. For example, a release at y = 5 that lands at y = 1.5
			// drops 3.5 and breaks, while a drop of exactly 3 does not.
			if(yPos - transform.position.y > 3f)
			{
				SoundManager.Instance.Play (SoundManager.SoundType.Effect, brakeSound.name, 1, false, false, true);
				StartCoroutine(FadeOut());
			}
		}

		IEnumerator FadeOut ()
		{
			if(capSr != null)
				capSr.enabled = false;

			pc.disableMove = true;
			pc.GetComponent<BoxCollider2D>().enabled = false;
			foreach(GameObject go in oldPieces)
			{
				// Any old piece that is not fully opaque marks the object as empty, so only the
				// first broken piece is shown.
				if(go.GetComponent<SpriteRenderer>().color.a != 1)
				{
					isEmpty = true;
				}
				go.SetActive(false);
			}
			if(isEmpty)
				brokenPieces[0].gameObject.SetActive(true);
			else
			{
				foreach(SpriteRenderer sr in brokenPieces)
					sr.gameObject.SetActive(true);
			}

			yield return new WaitForSeconds(2f);
			float endtime = Time.time + 2;
			while(Time.time <= endtime)
			{
				foreach(SpriteRenderer sr in brokenPieces)
				{
					// Alpha is (endtime - Time.time) / 2, which runs from 1 down to 0 over two
					// seconds. For example, 0.5 s into the fade gives 0.75.
					sr.color = new Vector4(1, 1, 1, (endtime - Time.time) / 2f);
				}
				yield return null;
			}
			pc.SelfDestroy();
		}
	}
}
