/*
 * Caches its PickController at start and holds an opened and a closed sticker sprite.
 */
using UnityEngine;
using Parse;

namespace Zalmera
{
	public class Sticker : MonoBehaviour
	{
		PickController pc;
		public Sprite openedStickerSprite;
		public Sprite closedStickerSprite;

		private void Start ()
		{
			pc = GetComponent<PickController>();
		}
	}
}
