/*
 * Snaps a draggable item to the first active ItemSupport in range in the shared static list. While
 * dragging, the item is shown at the closest point within Distance. On release within 0.4 units,
 * it is parented to the support, its body is made kinematic, it is flipped per FlipOnSnap and its
 * sorting order is set by its position along the segment. Start runs the release handler once, so
 * items placed near a support hang at load.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zalmera
{
	public class SnapToSupport : MonoBehaviour
	{
		public static List<ItemSupport> supports = new List<ItemSupport>();

		public float Distance = 1;

		public bool snapped;

		/// <summary>
		/// True when the parent is any registered support, meaning the item currently hangs.
		/// </summary>
		public bool IsSnapped
		{
			get 
			{
				foreach (var item in supports) {
					if (item.transform == transform.parent) {
						return true;
					}
				}
				return false;
			}
		}

		Rigidbody2D rigid;
		PickController pc;
		ClothSetup setup;

		bool First = true;

		/// <summary>
		/// Stops at the first active support within range; each active support out of range checked
		/// before it resets snapped to false.
		/// </summary>
		void OnDraggHandler () {
			var pos = transform.position;
			foreach (var item in supports) {
				if (item.gameObject.activeSelf) {
					Vector3 closestPoint = Vector3.zero;
					float dist = item.FindDistanceToSegment (pos, ref closestPoint);
					if (dist < Distance) {
						snapped = true;
						transform.position = closestPoint;
						if (item.FlipOnSnap)
							transform.localScale = new Vector3 (-1, 1, 1);
						else
							transform.localScale = new Vector3 (1, 1, 1);
						return;
					} else {
						snapped = false;
					}
				}
			}
		}

		public void OnMouseUpHandler () {
			// An item worn in a Clothing slot is not re-hung on release.
			if (transform.parent != null && transform.parent.GetComponent<Clothing> () != null)
				return;
			var pos = transform.position;
			foreach (var item in supports) {
				if (item.gameObject.activeSelf) {
					Vector3 closestPoint = Vector3.zero;
					float dist = item.FindDistanceToSegment (pos, ref closestPoint);
					if (dist < 0.4f) {

						// Start calls this handler once, so a hang at load is silent.
						if (First == true)
							First = false;
						else
							SoundManager.Instance.Play (SoundManager.SoundType.Effect,"put outfit hanger back to closet");

						transform.position = closestPoint;
						transform.parent = item.transform;
						rigid.isKinematic = true;
						if (item.FlipOnSnap)
							transform.localScale = new Vector3 (-1, 1, 1);
						else
							transform.localScale = new Vector3 (1, 1, 1);

						float hangerLength = Vector3.Distance (item.end.position, item.start.position);
						float distanceFromStart = Vector3.Distance (item.start.position, closestPoint);
						// The order follows the fraction along the hanger, e.g. orders 10 to 20
						// and a point 3 of 4 units from start give (int)17.5 = 17.
						var newOrder =(int) Mathf.Lerp (item.start_order, item.end_order, distanceFromStart / hangerLength);
						foreach (var sr in gameObject.GetComponentsInChildren<SpriteRenderer> ()) {
							sr.sortingOrder = newOrder;
						}

						setup.HangedSetup (newOrder);

						snapped = true;
						return;
					}
				}
			}
			// Released away from every support, the item returns to an unflipped scale.
			transform.localScale = new Vector3 (1, 1, 1);
		}

		/// <summary>
		/// Plays the take-from-closet sound when pressed within Distance of an active support, and
		/// the generic pickup sound otherwise.
		/// </summary>
		void Down() {
			var pos = transform.position;
			foreach (var item in supports) {
				if (item.gameObject.activeSelf) {
					Vector3 closestPoint = Vector3.zero;
					float dist = item.FindDistanceToSegment (pos, ref closestPoint);
					if (dist < Distance) {
						//unsnap
						SoundManager.Instance.Play (SoundManager.SoundType.Effect,"take outfit hanger from closet");
						return;
					}
				}
			}

			SoundManager.Instance.Play (SoundManager.SoundType.Effect,"pick up clothes - generic op1");
		}

		void Start() {
			gameObject.FillComponent(ref pc);
			gameObject.FillComponent(ref rigid);
			gameObject.FillComponent(ref setup);

			pc.OnMouseDrag += OnDraggHandler;
			pc.OnMouseUp += OnMouseUpHandler;
			pc.OnMouseDown += Down;
			OnMouseUpHandler ();
			// Cleared even when the load-time call found no support, so any later hang plays its
			// sound.
			First = false;
		}
	}
}
