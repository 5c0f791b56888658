/*
 * Opens the drawer on every third click while it is closed and closes it on the next click.
 * Whether sr is visible shows the open state. Opening spawns a receipt only when the spawner has
 * no children, so only one receipt lies there at a time.
 */
using UnityEngine;

namespace Zalmera
{
	public class Cashier : MonoBehaviour
	{
		public AudioClip openSound;
		public AudioClip closeSound;
		public AudioClip receiptSound;

		PickController pc;
		SpriteRenderer sr;
		ObjectSpawner os;

		bool isOpen;
		int counter;

		void Start()
		{
			pc = GetComponent<PickController>();
			sr = GetComponentInChildren<SpriteRenderer>();
			os = GetComponentInChildren<ObjectSpawner>();

			pc.OnMouseDown += HandleMousedown;
		}



		void HandleMousedown()
		{
			if (!isOpen)
			{
				counter++;
				// Clicks made while the drawer is open do not count. From closed: clicks 1 and 2
				// do nothing, click 3 opens, click 4 closes, and then three more clicks are
				// needed.
				if (counter == 3)
				{
					sr.enabled = true;

					SoundManager.Instance.Play(SoundManager.SoundType.Effect, openSound.name);

					isOpen = true;
					if (os.transform.childCount == 0)
					{
						os.GeneratePrefab();

						SoundManager.Instance.Play(SoundManager.SoundType.Effect, receiptSound.name);
					}

					counter = 0;
				}
			}
			else
			{
				sr.enabled = false;

				SoundManager.Instance.Play(SoundManager.SoundType.Effect, closeSound.name);

				isOpen = false;
			}
		}
	}
}
