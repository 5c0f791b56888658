/*
 * Manages the single outfit held by a Container on a character or mannequin slot. Start finds the
 * parent character, hooks the container's receive and remove events, and checks any outfit already
 * present, folding and discarding it if its compatible types exclude the character. When an item
 * arrives, a compatible one replaces the current outfit, which is folded, discarded and optionally
 * dropped by the drop coroutine, and is then posed for the character's stance. An incompatible
 * item is discarded itself. StanceChanged re-poses the outfit, and SetScale applies per-type scale
 * factors from ClothSetup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Zalmera {
	public class Clothing : MonoBehaviour {
		Vector3 currentClothPosition;

		[HideInInspector]
		public CharController character;
		float outfitLocalYPosition;
		public bool removeAnim = true;
		Container container;
		ClothSetup current_outfit;
		OverriderSortOrder ren;

		/// <summary>
		/// True when the character's type appears in the array, so an empty array never matches.
		/// Needs character to be non-null.
		/// </summary>
		bool Ok(CharController.CharacterType[] compatibleTypes) {
			foreach (var item in compatibleTypes) {
				if (item == character.CharType)
					return true;
			}
			return false;
		}

		void Start() {
			outfitLocalYPosition = 1;
			if (GetComponentInParent<CharController> () != null) {
				outfitLocalYPosition = GetComponentInParent<CharController> ().transform.position.y - transform.position.y;
			}

			// FillComponent only warns when nothing is found, so a slot with no character above it
			// leaves character null and takes the no-character branches.
			gameObject.FillComponent(ref character,Help.Fill.Parent);
			gameObject.FillComponent(ref container);
			container.OnReceivedObject += HandleContainerReceivedObject;
			container.OnRemovedObject += HandleContainerRemovedOutfit;
		

			gameObject.FillComponent(ref ren);

			if (transform.childCount > 0) {
				// Only child 0 is treated as the starting outfit.
				transform.GetChild(0).gameObject.FillComponent(ref current_outfit);
				if(character!=null&&!Ok(current_outfit.compattible_character))
				{
					current_outfit.FoldedSetup(ren.sortingOrder);
					container.Discard(current_outfit.GetComponent<PickController>());
					current_outfit = null;
					return;
				}


				if (character != null) {
					current_outfit.StandingSetup (ren.sortingOrder, character.CharType);
					SetScale ();
				}
				// Dummies use the BOY layout when the parent is a BOY and the TEENBOY layout
				// otherwise, and their outfit's box collider stays enabled.
				if (character != null && character.isDummy) {
					if (GetComponentInParent<CharController> ().CharType == CharController.CharacterType.BOY) {
						current_outfit.StandingSetup (ren.sortingOrder , CharController.CharacterType.BOY);
					} else {
						current_outfit.StandingSetup (ren.sortingOrder , CharController.CharacterType.TEENBOY);
					}
					current_outfit.GetComponent<BoxCollider2D> ().enabled = true;
				}

			}
			
		}

		public UnityEvent onAdd;
		/// <summary>
		/// Container callback for each received item, which must carry a ClothSetup; onAdd fires
		/// before any checks.
		/// </summary>
		public void HandleContainerReceivedObject(PickController item) {
			if (onAdd != null)
				onAdd.Invoke ();

			ClothSetup newCloth =  item.GetComponent<ClothSetup> () ;

			if (character != null) {
				if (Ok(newCloth.compattible_character)) {
					
					newCloth.setShoeZPosition ();

					// The held outfit is folded and discarded before the newcomer is adopted, so
					// the container tracks one outfit.
					if (current_outfit != null) {
						current_outfit.FoldedSetup (ren.sortingOrder);
						currentClothPosition = current_outfit.transform.position;
					    container.Discard (current_outfit.GetComponent<PickController> ());

						if (removeAnim == true)
							StartCoroutine (drop (current_outfit));

					}
					current_outfit = newCloth;
					SoundManager.Instance.Play (SoundManager.SoundType.Effect, "put on clothes - generic op1");

					// A stance outside these three leaves the new outfit unposed.
					switch (character.CurrentStance) {
					case CharController.StanceTypes.STANDING:
						current_outfit.StandingSetup (ren.sortingOrder, character.CharType);
						break;
					case CharController.StanceTypes.SITTING:
						current_outfit.SittingSetup (ren.sortingOrder, character);
						break;
					case CharController.StanceTypes.SLEEPING:
						current_outfit.SleepingSetup (ren.sortingOrder, character);
						break;
					default:
						break;
					}


				} else {

					container.Discard (item);

					newCloth.FoldedSetup (ren.sortingOrder);
					if (removeAnim == true)
						StartCoroutine (drop(item.GetComponent<ClothSetup> ()));
				}
			} //end if character not null
			else {
			
				// With no character and an outfit already held, the held outfit is folded and may
				// be dropped; current_outfit is not reassigned.
				if (current_outfit != null) {
					currentClothPosition = current_outfit.transform.position;
					current_outfit.FoldedSetup (ren.sortingOrder);


					if (removeAnim == true)
						StartCoroutine (drop (current_outfit));
				} else if(container.tagName!=TagName.Mannequin) {
					current_outfit = newCloth;
					current_outfit.StandingSetup (ren.sortingOrder , CharController.CharacterType.BABAYGIRL);
				} else if(container.tagName==TagName.Mannequin) {
					newCloth.StandingSetup (ren.sortingOrder,CharController.CharacterType.BABAYGIRL);
				}


			}


			SetScale ();

		} //end proced


		/// <summary>
		/// Scales the outfit by momMultiply for MOM, by teenMultiply for either teen type and by 1
		/// for DAD, e.g. teenMultiply 0.7 gives (0.7, 0.7, 1). Other types keep their scale, and
		/// dummies always end at 1.
		/// </summary>
		void SetScale() {
			if (character == null)
				return;

			if (current_outfit == null)
				return;

			switch (character.CharType) {
			case CharController.CharacterType.MOM:
				current_outfit.transform.localScale = new Vector3 (current_outfit.momMultiply,current_outfit.momMultiply,1);
				break;

			case CharController.CharacterType.TEENBOY:
				current_outfit.transform.localScale = new Vector3 (current_outfit.teenMultiply,current_outfit.teenMultiply,1);
				break;

			case CharController.CharacterType.TEENGIRL:
				current_outfit.transform.localScale = new Vector3 (current_outfit.teenMultiply,current_outfit.teenMultiply,1);
				break;

			case CharController.CharacterType.DAD:
				current_outfit.transform.localScale = new Vector3 (1f,1f,1);
				break;

			default:
				break;
			}

			if(character.isDummy == true){
				current_outfit.transform.localScale = new Vector3 (1f,1f,1);
			}
		}

		/// <summary>
		/// Re-poses the current outfit for the character's present stance; does nothing when there
		/// is no character or no outfit.
		/// </summary>
		public void StanceChanged() {
			if (character == null)
				return;

			if (current_outfit != null) {
				switch (character.CurrentStance) {
				case CharController.StanceTypes.STANDING:
					current_outfit.StandingSetup (ren.sortingOrder , character.CharType);
					break;
				case CharController.StanceTypes.SITTING:
					current_outfit.SittingSetup (ren.sortingOrder , character);
					break;
				case CharController.StanceTypes.SLEEPING:
					currentClothPosition = current_outfit.transform.position;
					current_outfit.SleepingSetup (ren.sortingOrder , character);
					break;
				default:
					break;
				}
			}
		}

		/// <summary>
		/// Animates an outfit falling for 0.2 seconds to a resting height, then freezes it one
		/// sorting order above the parent sprite. The owner is the PickController on the nearest
		/// object upward that has a PolygonCollider2D.
		/// </summary>
		public IEnumerator drop(ClothSetup currentCloth) {
			var owner = GetComponentInParent<PolygonCollider2D> ().GetComponent<PickController> ();

			var startPosition = currentCloth.transform.position.y;
			float targetPosition;

			// Without a container above the owner, the target lines up the owner's and the
			// outfit's PolyCollBasePoint offsets; otherwise it is the container's dropPoint y
			// above the container.
			if (owner.GetComponentInParent<Container> () == null) {
				targetPosition = owner.transform.position.y + owner.PolyCollBasePoint - currentCloth.GetComponent<PickController> ().PolyCollBasePoint;
			} else {
				var cont = owner.GetComponentInParent<Container> ();
				targetPosition = cont.transform.position.y + cont.dropPoint.y;
				print ("name " + this.name + " c name " + owner.name + " " + cont.dropPoint.y);
			}

			//fell falling animation
			var endTime = Time.time + 0.2f;
			while(Time.time < endTime) {
				// (endTime - Time.time) * 5 runs from 1 to 0 over 0.2 s, so the lerp factor goes
				// from 0 to 1; with 0.1 s left it is 0.5, halfway.
				currentCloth.transform.position = new Vector3(currentCloth.transform.position.x,Mathf.Lerp(startPosition,targetPosition,1-((endTime - Time.time) * 5)),currentCloth.transform.position.z);
				yield return null;
			}

			GetComponent<Rigidbody2D> ().isKinematic = true;
			owner.onFreezeLayer = true;


			// Set exactly because the loop can end before the factor reaches 1.
			currentCloth.transform.position = new Vector3(currentCloth.transform.position.x,targetPosition,currentCloth.transform.position.z);
			currentCloth.GetComponent<PickController> ().SetSortingOrderTo (GetComponentInParent<SpriteRenderer> ().sortingOrder +1, "S_PICK");
			currentCloth.GetComponent<Rigidbody2D>().isKinematic=true;
			currentCloth.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
			currentCloth.transform.localScale = new Vector3 (1,1,1);
			currentCloth.GetComponent<PickController> ().onFreezeLayer = true;
				currentCloth.GetComponent<PickController> ().SetSpritesSortingOrders ();
		}

		/// <summary>
		/// Fires onRemove and forgets the current outfit, whichever item was removed.
		/// </summary>
		public void HandleContainerRemovedOutfit (PickController obj) {
			if (onRemove != null)
				onRemove.Invoke ();

			if (current_outfit != null) {//unequip happened
				current_outfit = null;
			}
		}

		public UnityEvent onRemove;
	} // end class
} // end namespace
