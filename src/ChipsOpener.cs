/*
 * The first click opens the bag: it sets the opened sprite and activates the spawner. After a
 * spawn leaves nrOfSpawns at zero or below, the bag turns into trash.
 */
using UnityEngine;


namespace Zalmera
{
	public class ChipsOpener : MonoBehaviour
	{
		public Sprite openedSprite;
		public Sprite trashSprite;

		PickController pc;
		SpriteRenderer sr;
		ObjectSpawner os;

		bool isOpen;

		void Start()
		{
			pc = GetComponent<PickController>();
			sr = GetComponentInChildren<SpriteRenderer>();
			// The true flag also finds the spawner while its GameObject is inactive, and
			// HandleMouseDown activates it later.
			os = GetComponentInChildren<ObjectSpawner>(true);

			os.OnObjSpawn += HandleObjectSpawn;
			pc.OnMouseDown += HandleMouseDown;
		}



		void HandleMouseDown ()
		{
			// isOpen is never reset, so the bag opens only once.
			if (!isOpen)
			{
				sr.sprite = openedSprite;
				isOpen = true;

				os.gameObject.SetActive(true);
			}
		}


		void HandleObjectSpawn (GameObject go)
		{
			if (os.nrOfSpawns <= 0)
			{
				sr.sprite = trashSprite;	
			}
		}

	}
}
