/*
 * Counts the cookies in a box and keeps the spawner count, the visible cookie sprites and whether
 * returns are accepted in step. Putting the cover on blocks both taking (spawner collider off) and
 * returning, and removing it restores both. Taking a cookie lowers the count, returning one raises
 * it.
 */
using UnityEngine;


namespace Zalmera
{
	public class CookieBox : MonoBehaviour
	{
		public Container boxCoverCon;
		public Container cookieCon;
		/// <summary>
		/// Starts full at 6.
		/// </summary>
		public int nrOfCookies = 6;
		ObjectSpawner os;
		public BoxCollider2D spawnerBc2d;

		void Start()
		{
			os = GetComponentInChildren<ObjectSpawner>();

			os.OnObjSpawn += HandleObjSpawn;
			boxCoverCon.OnReceivedObject += HandleCoverReceivedObject;
			boxCoverCon.OnRemovedObject += HandleCoverRemovedObject;
			cookieCon.OnReceivedObject += HandleReceivedCookie;
		}

		void HandleCoverReceivedObject (PickController pc)
		{
			cookieCon.DoNotAcceptAnything = true;
			spawnerBc2d.enabled = false;
		}

		void HandleCoverRemovedObject (PickController pc)
		{
			cookieCon.DoNotAcceptAnything = false;
			spawnerBc2d.enabled = true;
		}

		void HandleReceivedCookie (PickController pc)
		{
			nrOfCookies++;

			// At 6 the box stops accepting returns; a spawn opens it again.
			if (nrOfCookies == 6)
			{
				cookieCon.DoNotAcceptAnything = true;	
			}

			// Only a return writes the count into the spawner's nrOfSpawns.
			os.nrOfSpawns = nrOfCookies;
			SetSprites();
		}

		void HandleObjSpawn (GameObject go)
		{
			nrOfCookies--;
			cookieCon.DoNotAcceptAnything = false;

			SetSprites();
		}

		/// <summary>
		/// Shows the first nrOfCookies children of the spawner and hides the rest. With 4 cookies
		/// and 6 children, 0 to 3 are shown and 4 to 5 hidden.
		/// </summary>
		void SetSprites ()
		{
			for (int i = 0; i < os.transform.childCount; i++)
			{
				if (i <= nrOfCookies - 1)
				{
					os.transform.GetChild(i).GetComponent<SpriteRenderer>().enabled = true;	
				}
				else
				{
					os.transform.GetChild(i).GetComponent<SpriteRenderer>().enabled = false;
				}
			}
		}
	}
}
