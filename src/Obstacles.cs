/*
 * Places obstacles in random slots each time the Road scene loads. Start records the first
 * obstacle's position as the home spot. On load, every obstacle is regenerated and every slot is
 * emptied and hidden. One random slot is then switched on, and each active slot takes the next
 * obstacle in a cycle over indices 0–2.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zalmera
{
	public class Obstacles : MonoBehaviour 
	{
		
		public List<GameObject> obstacles = new List<GameObject>();
		public List<Transform> slots = new List<Transform>();
		private List<int> randomObsNrs = new List<int>();
		private List<int> randomSlotNrs = new List<int>();
		private Vector3 obsPositions;
		public int obstacleNr;
		/// <summary>
		/// Index of the next obstacle to place. It keeps its value between loads, so the cycle
		/// continues from where the last load stopped.
		/// </summary>
		public int chosenObstacle;

		void Start() 
		{
			EventsManager.Instance.OnLoadScene += HandleLoadScene;
			// Home position that ClearTheLists moves obstacles back to when it takes them out of
			// slots.
			obsPositions = obstacles [0].transform.position;
		}
		
		void HandleLoadScene (Scene.Type currentScene)
		{
			if (currentScene == Scene.Type.Road) {
				foreach (GameObject go in obstacles) {
					go.GetComponent<GenerateObstacle> ().DestroyChild ();
					go.GetComponent<GenerateObstacle>().GenerateObs ();
				}
				
				// Clearing comes first so that ChoseSlot and the placement loop start with every
				// slot empty and inactive.
				ClearTheLists ();
				ChoseSlot ();

				foreach (Transform slot in slots) {
					if(slot.gameObject.activeSelf)
					{
						obstacleNr = Random.Range (0, 3);
						ChoseObstacle(slot);
					}
				}
			}
		}
		
		void ChoseObstacle(Transform parent) 
		{	
			randomObsNrs.Add (chosenObstacle);
			// Parenting to the slot with a zero local position puts the obstacle exactly on the
			// slot.
			obstacles [chosenObstacle].transform.SetParent (parent);
			obstacles [chosenObstacle].transform.localPosition = Vector3.zero;
			chosenObstacle++;
			// Wraps after index 2, so only the first three obstacles are placed and the list needs
			// at least three.
			if (chosenObstacle > 2) {
				chosenObstacle = 0;
			}
		}
		
		void ChoseSlot() 
		{
			// The upper bound of Random.Range for integers is exclusive, so this picks a valid
			// slot index.
			int slotNr = Random.Range (0, slots.Count);
			if(!randomSlotNrs.Contains(slotNr))
			{
				randomSlotNrs.Add(slotNr);
				slots [slotNr].gameObject.SetActive (true);
			}
		}
		
		void ClearTheLists() 
		{
			foreach (Transform slot in slots) {
				if(slot.childCount != 0)
				{				
					slot.GetChild(0).position = obsPositions;
					// Parents the obstacle to the slot's parent so it no longer counts as the
					// slot's child.
					slot.GetChild(0).SetParent(slot.parent);
				}
				slot.gameObject.SetActive (false);
			}
			randomObsNrs = new List<int>();
			randomSlotNrs = new List<int>();
		}
	}
}
