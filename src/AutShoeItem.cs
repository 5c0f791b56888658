/*
 * Positions a pair of shoe transforms on a character's feet and keeps them matched to the
 * character's stance. Start subscribes to the PickController events. If the object already sits
 * under a CharFeet container, Start runs the accept path and applies the current stance at once.
 * Accepting onto feet replaces any earlier pair, subscribes to the character's OnChangeState and,
 * for non-dummy characters, disables the box collider. Removal and discard unsubscribe and clear
 * currentCharacter. Anywhere else the pair is shown folded at unit scale, while standing and
 * sitting spread the shoes around heel points read from the parent's Feet component.
 */
using UnityEngine;

namespace Zalmera
{
	public class AutShoeItem : MonoBehaviour
	{
		public Transform rightShoe;
		public Transform leftShoe;

		/// <summary>
		/// When set, the sitting tilt is customRotation degrees instead of 9 for GIRL, MOM, TEENBOY
		/// and TEENGIRL; BOY ignores it.
		/// </summary>
		public bool useCustomRotation=false;
		public float customRotation=0;

		PickController pc;
		CharController currentCharacter;
		BoxCollider2D bc2d;
		/// <summary>
		/// Sitting tilt in degrees written by ChangeRotation; it keeps its last value when the
		/// character type matches none of that method's branches.
		/// </summary>
		float rotation;

		void Start()
		{
			pc = GetComponent<PickController>();
			bc2d = GetComponent<BoxCollider2D>();
			pc.OnWasAccepted += HandleWasAccepted;
			pc.OnWasRemoved += HandlWasRemoved;
			pc.OnMouseDown += HandleMouseDown;
			pc.OnMouseUp += HandleMouseUp;
			pc.OnWasDiscarded += HandleWasDiscarded;
			// GetComponentInParent also finds a Container on this object itself; a CharFeet one
			// means the pair starts worn, so the accept handler and the current stance are applied
			// without waiting for an event.
			if (GetComponentInParent<Container> () != null && GetComponentInParent<Container>().tagName == TagName.CharFeet) {
				HandleWasAccepted (GetComponentInParent<Container> ());
				HandleChangeState (GetComponentInParent<CharController> ().CurrentStance);
			}
		}

		/// <summary>
		/// Sizes the pair by character type: GIRL 1, MOM 0.9, TEENBOY or TEENGIRL 0.67, BOY 0.6. A
		/// dummy of any type other than BOY is forced back to 1, and unmatched types keep their
		/// previous scale. Needs currentCharacter set.
		/// </summary>
		void ChangeScale() {
			if (currentCharacter.CharType == CharController.CharacterType.GIRL) {
				transform.localScale = new Vector3 (1,1,1);
			} else if (currentCharacter.CharType == CharController.CharacterType.MOM) {
				transform.localScale = new Vector3 (0.9f,0.9f,0.9f);
			} else if (currentCharacter.CharType == CharController.CharacterType.TEENBOY || currentCharacter.CharType == CharController.CharacterType.TEENGIRL) {
				transform.localScale = new Vector3 (0.67f,0.67f,0.67f);
			} else if(currentCharacter.CharType == CharController.CharacterType.GIRL || currentCharacter.CharType == CharController.CharacterType.BOY) {
				transform.localScale = new Vector3 (0.6f,0.6f,0.6f);
			}
			if (currentCharacter.isDummy == true && currentCharacter.CharType != CharController.CharacterType.BOY) {
				transform.localScale = new Vector3 (1f,1f,1f);
			}
		}

		/// <summary>
		/// Used only by ChangeToSitting: the tilt is 9 degrees, or customRotation, for GIRL, MOM
		/// and the teen types, and a fixed 29 for BOY.
		/// </summary>
		void ChangeRotation() {
			if (currentCharacter.CharType == CharController.CharacterType.GIRL) {
				rotation = 9;
				if (useCustomRotation == true) {
					rotation = customRotation;
				}
			} else if (currentCharacter.CharType == CharController.CharacterType.MOM) {
				rotation = 9;
				if (useCustomRotation == true) {
					rotation = customRotation;
				}
			} else if (currentCharacter.CharType == CharController.CharacterType.TEENBOY || currentCharacter.CharType == CharController.CharacterType.TEENGIRL) {
				rotation = 9;
				if (useCustomRotation == true) {
					rotation = customRotation;
				}
			} else if(currentCharacter.CharType == CharController.CharacterType.GIRL || currentCharacter.CharType == CharController.CharacterType.BOY) {
				rotation = 29;
			}
		}

		/// <summary>
		/// Picking up resets scale to 1 and folds the shoes together; HandleMouseUp and
		/// HandleWasDiscarded reuse this.
		/// </summary>
		void HandleMouseDown() {
			transform.localScale = Vector3.one;
			ChangeToFolded();
		}

		void HandleMouseUp() {
			// A pair released while still under the feet container keeps its worn layout; released
			// anywhere else it stays folded.
			if (GetComponentInParent<Container> () != null && GetComponentInParent<Container>().tagName == TagName.CharFeet) {
				return;
			}
			HandleMouseDown ();
		}

		void HandleWasAccepted(Container cont) {
			if (cont.tagName == TagName.CharFeet) {
				// Unsubscribing first avoids a double subscription when the pair is accepted again
				// while a character is still held.
				if (currentCharacter != null) {
					currentCharacter.OnChangeState -= HandleChangeState;
				}
				// With more than one child under the feet, the first child is discarded through
				// the container so that a single pair stays worn.
				if (cont.transform.childCount>1) {
					cont.Discard (cont.transform.GetChild (0).GetComponent<PickController>());
				}
				currentCharacter = GetComponentInParent<CharController>();
				currentCharacter.OnChangeState += HandleChangeState;
				HandleChangeState (GetComponentInParent<CharController>().CurrentStance);
				ChangeScale ();
				// Dummies keep the collider enabled so their shoes can still be picked up; on a
				// real character the worn pair cannot be clicked.
				if (!currentCharacter.isDummy) {
					bc2d.enabled = false;
				}
			}
		}

		/// <summary>
		/// Relies on currentCharacter having been set by an earlier CharFeet accept.
		/// </summary>
		void HandlWasRemoved(Container cont) {
			if (cont.tagName == TagName.CharFeet) {
				currentCharacter.OnChangeState -= HandleChangeState;
				currentCharacter = null;
			}
		}

		/// <summary>
		/// A discarded pair is folded first. Coming off feet, it is also lifted 0.5 local units,
		/// unsubscribed and made clickable again. When the downward ray from the collider bottom
		/// finds nothing on interactLayers, the pair is repositioned as described below.
		/// </summary>
		void HandleWasDiscarded(Container cont) {
			HandleMouseDown ();
			if (cont.tagName == TagName.CharFeet) {
				transform.localPosition = new Vector3 (transform.localPosition.x,transform.localPosition.y+0.5f,transform.localPosition.z);
				currentCharacter.OnChangeState -= HandleChangeState;
				currentCharacter = null;
				bc2d.enabled = true;
			}
			RaycastHit2D hit = Utilities.Ray2DCustomDown(pc.interactLayers, pc.PolyColliderObj.bounds.min);
			if (hit.collider == null) {
				hit = Physics2D.Raycast (pc.PolyColliderObj.bounds.min, Vector2.up, Mathf.Infinity, pc.interactLayers);
				// With nothing below, the collider bottom is placed at world y 0. For example,
				// pivot y 2 and bottom 1.4 give pivotAboveBottom = 0.6, the new pivot y. A negative value
				// uses 0.3 instead.
				var pivotAboveBottom = transform.position.y - pc.PolyColliderObj.bounds.min.y;
				if (pivotAboveBottom < 0)
					pivotAboveBottom = 0.3f;
				transform.position = new Vector3 (transform.position.x, pivotAboveBottom, transform.position.z);
			}
		}

		/// <summary>
		/// Stance callback that resets scale, then lays out the shoes for STANDING or SITTING; any
		/// other stance only resets the scale.
		/// </summary>
		void HandleChangeState(CharController.StanceTypes stance) {
			transform.localScale = Vector3.one;
			if (stance == CharController.StanceTypes.STANDING) {
				ChangeToStanding();
			} else if (stance == CharController.StanceTypes.SITTING) {
				ChangeToSitting();
			}
		}

		/// <summary>
		/// Heels go to plus and minus standingRightHeelPointX on the parent Feet anchor, e.g. 0.3
		/// puts the right shoe at x 0.3 and the left at -0.3. The left shoe is mirrored by scale x
		/// -1 and both are unrotated.
		/// </summary>
		void ChangeToStanding() {
			var anchor = transform.parent.GetComponent<Feet>();
			ChangeScale();
			leftShoe.localScale = new Vector3 (-1,1,1);
			rightShoe.localPosition = new Vector3 (anchor.standingRightHeelPointX,0,0);
			leftShoe.localPosition = new Vector3(-anchor.standingRightHeelPointX,0,0);
			rightShoe.localEulerAngles = new Vector3 (0, 0, 0);
			leftShoe.localEulerAngles = new Vector3 (0, 0, 0);
		}

		/// <summary>
		/// Mirrors sittingRightHeelPoint across x and tilts the shoes in opposite directions, e.g.
		/// a GIRL at 9 degrees gets the right shoe at +9 and the left at -9.
		/// </summary>
		void ChangeToSitting() {
			var anchor = transform.parent.GetComponent<Feet>();
			ChangeScale();
			leftShoe.localScale = new Vector3 (-1,1,1);
			rightShoe.localPosition = new Vector3 (anchor.sittingRightHeelPoint.x,anchor.sittingRightHeelPoint.y,0);
			leftShoe.localPosition = new Vector3(-anchor.sittingRightHeelPoint.x,anchor.sittingRightHeelPoint.y,0);
			ChangeRotation();
			rightShoe.localEulerAngles = new Vector3 (0, 0, rotation);
			leftShoe.localEulerAngles = new Vector3 (0, 0, -rotation);
		}

		/// <summary>
		/// The folded layout ignores the character: fixed offsets, no mirroring, and the left shoe
		/// offset by -0.01 in z.
		/// </summary>
		void ChangeToFolded() {
			rightShoe.localScale = Vector3.one;
			rightShoe.localEulerAngles = new Vector3 (0, 0, 0);
			rightShoe.localPosition = new Vector3 (0.4f, 0.1f, 0);
			leftShoe.localScale = Vector3.one;
			leftShoe.localEulerAngles = new Vector3 (0, 0, 0);
			leftShoe.localPosition = new Vector3 (0.5f, 0, -0.01f);
		}
	}
}
