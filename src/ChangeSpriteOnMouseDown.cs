/*
 * Shows onDownSprite while pressed and the starting sprite after release. Because Start calls
 * HandleMouseDown once, the object begins on onDownSprite.
 */
using UnityEngine;


namespace Zalmera
{
	public class ChangeSpriteOnMouseDown : MonoBehaviour
	{
		public Sprite onDownSprite;

		PickController pc;			
		SpriteRenderer sr;
		Sprite onStartSprite;

		void Start()
		{
			pc = GetComponent<PickController>();
			sr = GetComponentInChildren<SpriteRenderer>();
			onStartSprite = sr.sprite;

			// Events Subscriptions
			pc.OnMouseDown += HandleMouseDown;
			pc.OnMouseUp += HandleMouseUp;

			HandleMouseDown();
		}


		void HandleMouseDown ()
		{
			// Each handler swaps only from the other handler's sprite, so a sprite set by other
			// code is left alone.
			if (sr.sprite == onStartSprite)
			{
				sr.sprite = onDownSprite;
			}
		}

		void HandleMouseUp ()
		{
			if (sr.sprite == onDownSprite)
			{
				sr.sprite = onStartSprite;	
			}
		}
	}
}
