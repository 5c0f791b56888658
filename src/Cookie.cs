/*
 * Switches a cookie between its in-hand sprite and onGroundSprite. Release stores the current
 * sprite as the in-hand one, so sprite changes made while it lay there carry over, and shows
 * onGroundSprite only when the FoodElement is Burned.
 */
using UnityEngine;


namespace Zalmera
{
	public class Cookie : MonoBehaviour
	{
		public Sprite onGroundSprite;
		
		PickController pc;
		SpriteRenderer sr;
		Sprite inHandSprite;
		
		void Start()
		{
			pc = GetComponent<PickController>();
			sr = GetComponentInChildren<SpriteRenderer>();
			inHandSprite = sr.sprite;

			pc.OnMouseDown += HandleMouseDown;
			pc.OnMouseUp += HandleMouseUp;
		}

		void HandleMouseDown ()
		{
			sr.sprite = inHandSprite;
		}

		void HandleMouseUp ()
		{
			inHandSprite = sr.sprite;

			// Needs a FoodElement on the same object.
			if (GetComponent<FoodElement>().currentState == FoodElement.CookingState.Burned)
			{
				sr.sprite = onGroundSprite;
			}
		}
		
	}
}
