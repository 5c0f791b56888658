/*
 * When a rim is accepted by a container tagged OnCarRim, it is reset to unit scale and its
 * collider is turned off. The rim's sprite is cached at start for copying onto a car rim's
 * renderer.
 */
using UnityEngine;
using Parse;

namespace Zalmera
{
	public class RimItem : MonoBehaviour
	{
		PickController pc;
		bool alreadyCalled;
		bool alreadyDuplicated;

		Rims onCarRim;
		Sprite rimSprite;

		private void Start ()
		{
			pc = GetComponent<PickController>();
			rimSprite = GetComponentInChildren<SpriteRenderer>().sprite;
			pc.OnWasAccepted += HandleWasAccepted;
			pc.OnMouseUp += HandleMouseUp;
		}

		void HandleWasAccepted (Container con)
		{
			if(con.tagName == TagName.OnCarRim)
			{
				transform.localScale = Vector3.one;
				GetComponent<BoxCollider2D>().enabled = false;
			}
		}

		void HandleMouseUp ()
		{
			alreadyCalled = false;
		}
		
		void ChangeRim ()
		{
			onCarRim.rimSr.sprite = rimSprite;
			print("play sound");
			alreadyCalled = false;
		}
	}
}
