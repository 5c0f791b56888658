/*
 * Shows a sticker in a slot once one is dropped there, and opens or closes the slot as a car is
 * bought or sent away. The slot's starting sprite is kept as the empty look. Sending the car away
 * restores that sprite and stops the slot from accepting anything.
 */
using UnityEngine;

namespace Zalmera
{
	public class StickerController : MonoBehaviour 
	{
		Container con;
		Sprite stickerSprite;
		Sprite transparentSprite;
		SpriteRenderer stickerSr;

		void Start()
		{
			con = GetComponentInChildren <Container> ();
			stickerSr = GetComponentInChildren<SpriteRenderer> ();
			// The sprite present at Start is the empty look that CarWasSentAway puts back.
			transparentSprite = stickerSr.sprite;
			con.OnReceivedObject += HandleReceivedObject;
		}

		void HandleReceivedObject (PickController pc)
		{
			// The dropped object must carry a Sticker component; its closed sprite is shown in the
			// slot.
			stickerSr.sprite = pc.GetComponent<Sticker> ().closedStickerSprite;
		}

		public void CarWasPurchased()
		{
			// The null checks let these calls arrive before Start has found the container and
			// renderer.
			if(con != null)
			{
				con.DoNotAcceptAnything = false;
			}
		}

		public void CarWasSentAway()
		{
			if(con != null)
			{
				con.DoNotAcceptAnything = true;
			}
			if (stickerSr != null) {
				stickerSr.sprite = transparentSprite;
			}
		}
	}
}
