/*
 * Slides an accepted card into a card reader in two stages, then removes the card. Only a Card
 * container triggers this. That container then refuses any further objects.
 */
using System.Collections;
using UnityEngine;

namespace Zalmera
{
    public class PassCard : MonoBehaviour 
	{
		public Vector3 halfInPos;
		public Vector3 fullInPos;
		PickController pc;

		void Start () 
		{
			pc = GetComponent<PickController> ();
			pc.OnWasAccepted += HandleWasAccepted;
		}

		void HandleWasAccepted (Container con)
		{
			if (con.tagName == TagName.Card) {
				StartCoroutine(AcceptingCard ());
				// Stops this card reader from taking another object while the card is being
				// swallowed.
				con.DoNotAcceptAnything = true;
			}
		}

		IEnumerator AcceptingCard ()
		{
			// Disabling the collider keeps the card from being picked up mid-animation.
			GetComponent<BoxCollider2D> ().enabled = false;
			yield return new WaitForSeconds (0.3f);
			float endTime = Time.time + 1f;
			while (endTime - Time.time > 0) {
				// Each frame moves from the current position toward the target with a factor that
				// grows from 0 to 1 over one second. This gives an eased approach; at 0.5 s the
				// card covers half the remaining gap that frame.
				transform.localPosition = Vector3.Lerp (transform.localPosition, halfInPos, 1 - (endTime - Time.time));
				yield return null;
			}
			yield return new WaitForSeconds (1f);
			endTime = Time.time + 1f;
			while (endTime - Time.time > 0) {
				transform.localPosition = Vector3.Lerp (transform.localPosition, fullInPos, 1 - (endTime - Time.time));
				yield return null;
			}
			// Runs after both slides, so the card disappears only once it is fully inside.
			pc.SelfDestroy ();
		}
	}
}
