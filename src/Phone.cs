/*
 * Swaps the phone's sprite between its socket look and its in-hand look. The sprite present at
 * Start is kept as the socket sprite and comes back on every press. Being accepted by a character
 * hand shows the in-hand sprite, mirrored for the left hand.
 */
using UnityEngine;

namespace Zalmera
{
	public class Phone : MonoBehaviour 
	{
		public Sprite inHandSprite;
		PickController pc;
		SpriteRenderer sr;
		Sprite inPhoneSocket;

		void Start()
		{
			pc = GetComponent<PickController> ();
			sr = GetComponentInChildren<SpriteRenderer> ();
			pc.OnMouseDown += HandleMouseDown;
			pc.OnWasAccepted += HandleWasAccepted;
			// Captured before any swap, so pressing the phone always restores the sprite it
			// started with.
			inPhoneSocket = sr.sprite;
		}

		void HandleMouseDown ()
		{
			sr.sprite = inPhoneSocket;
		}

		void HandleWasAccepted (Container con)
		{
			if (con.tagName == TagName.CharHandL || con.tagName == TagName.CharHandR) {
				sr.sprite = inHandSprite;
				if(con.tagName == TagName.CharHandL)
				{
					// Mirrors the in-hand sprite so it faces the right way in the left hand.
					sr.flipX = true;
				}
				else
				{
					sr.flipX = false;
				}
			}
		}
	}
}
