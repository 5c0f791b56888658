/*
 * Filters items given to the Container on this object: an item is kept only if one of its
 * ClothSetup compatible types is in charTypes, and is discarded otherwise.
 */
using Zalmera;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Zalmera {
	public class MannequinContainer : MonoBehaviour {
		public bool Active {
			get { return gameObject.activeSelf; }
			set { gameObject.SetActive (value); }
		}
		public List<CharController.CharacterType> charTypes;
		bool compatable;

		void Start() {
			GetComponent<Container> ().OnReceivedObject += HandleReceivedObject;
			GetComponent<Container> ().OnRemovedObject += HandleRemovedObject;
		}

		void HandleReceivedObject (PickController pc) {
			compatable = false;
			foreach (var item in pc.GetComponent<ClothSetup>().compattible_character) {
				if (charTypes.Contains (item)) {
					compatable = true;
				}
			}
			if (compatable == false) {
				GetComponent <Container>().Discard (pc);
			}
			else {
				StartCoroutine (timedActivate (pc));
			}
		}

		void HandleRemovedObject (PickController pc)
		{
			// Items taken off return to unit scale.
			pc.transform.localScale = Vector3.one;
		}

		/// <summary>
		/// Waits until the end of the frame, then gives the item's box collider this object's
		/// offset and size and enables it.
		/// </summary>
		IEnumerator timedActivate(PickController pc){
			var bc2d = pc.GetComponent<BoxCollider2D> ();

			yield return new WaitForEndOfFrame ();

			bc2d.offset = GetComponent<BoxCollider2D>().offset;
			bc2d.size = GetComponent<BoxCollider2D>().size;
			bc2d.enabled=true;
		}

	}
}
