/*
 * Fills each empty rim Container with two instances of a randomly chosen rim prefab, with a
 * different prefab for each container. This happens at start, and again 0.1 s after either
 * auto-supply button press, once the old rims have been destroyed. The second instance is moved to
 * an offset one frame later, so both instances show.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Parse;

namespace Zalmera
{
	public class RandomCarRims : MonoBehaviour
	{
		public List<Container> rimContainers;
		GameObject rim;
		GameObject duplicatedRim;
		public List<GameObject> allTheRims;
		public List<GameObject> randomizedRims;
		public ButtonGoToScene toAutoSupplyButton;
		public ButtonGoToScene toAutoSupplyButton2;

		private void Start ()
		{
			toAutoSupplyButton.OnButtonPress += HandleButtonPress;
			toAutoSupplyButton2.OnButtonPress += HandleButtonPress2;
			RandomizeTheRims ();
		}

		private void HandleButtonPress ()
		{
			randomizedRims = new List<GameObject> ();
			foreach(Container con in rimContainers)
			{
				if(!con.IsEmpty)
				{
					foreach(PickController pc in con.GetComponentsInChildren<PickController>())
					{
						pc.SelfDestroy();
					}
				}
			}
			// The list is cleared so any prefab can be chosen again. Refilling runs 0.1 s after
			// the SelfDestroy calls rather than immediately.
			Invoke("RandomizeTheRims", 0.1f);
		}

		private void HandleButtonPress2 ()
		{
			randomizedRims = new List<GameObject> ();
			foreach(Container con in rimContainers)
			{
				if(!con.IsEmpty)
				{
					foreach(PickController pc in con.GetComponentsInChildren<PickController>())
					{
						pc.SelfDestroy();
					}
				}
			}
			Invoke("RandomizeTheRims", 0.1f);
		}

		void RandomizeTheRims ()
		{
			// Passes repeat until six distinct prefabs have been placed, with each filled
			// container adding one.
			while(randomizedRims.Count < 6)
			{
				foreach(Container con in rimContainers)
				{
					if(con.IsEmpty)
					{
						SelectRandomRim();

						con.Receive(rim.GetComponent<PickController>());
						rim.transform.localPosition = Vector3.zero;

						con.Receive(duplicatedRim.GetComponent<PickController>());
						StartCoroutine(DelayedSlide(duplicatedRim));
					}
				}
			}
		}

		void SelectRandomRim ()
		{
			// On a repeat it draws again by recursion until it finds a prefab not yet used. The
			// second copy is instantiated from the new instance, not from the prefab.
			int randomNr = UnityEngine.Random.Range(0, allTheRims.Count);
			if(!randomizedRims.Contains(allTheRims[randomNr]))
			{
				randomizedRims.Add(allTheRims[randomNr]);
				rim = Instantiate(allTheRims[randomNr]);
				duplicatedRim = Instantiate(rim);
			}
			else
			{
				SelectRandomRim();
			}
		}

		IEnumerator DelayedSlide (GameObject rim)
		{
			yield return new WaitForEndOfFrame();
			rim.transform.localPosition = new Vector3(0.2f, 0, -0.01f);
		}
	}
}
