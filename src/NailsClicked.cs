/*
 * Spawns a bag beside the clicked nails and animates the nails into it. One click creates the bag
 * with both colliders disabled, then runs two coroutines side by side: ScaleBag grows the bag and
 * ShrinkNails shrinks the nails' parent. When the shrink ends, PutNailsInbag hops the parent into
 * the bag, notifies the bag's NailBag and destroys the parent. The bag field set on click is
 * shared by all three coroutines.
 */
using UnityEngine;
using System.Collections;

namespace Zalmera
{
	public class NailsClicked : MonoBehaviour 
	{
		public GameObject bagPrefab;
		PickController pc;
		/// <summary>
		/// Set in HandleMouseDown and used by the coroutines that follow, so it is null until the
		/// first click.
		/// </summary>
		GameObject bag;

		void Start()
		{
			pc = GetComponent<PickController> ();
			pc.OnMouseDown += HandleMouseDown;

		}

		void HandleMouseDown ()
		{
			bag = GameObject.Instantiate (bagPrefab);
			// Disabling both colliders keeps the bag and the nails from being clicked or picked
			// while the animation runs.
			bag.GetComponent<BoxCollider2D> ().enabled = false;
			bag.transform.position = transform.position + new Vector3 (1.1f, -0.4f, -0.01f);
			transform.GetComponent<BoxCollider2D> ().enabled = false;
			StartCoroutine (ScaleBag ());
			StartCoroutine (ShrinkNails ());
		}

		IEnumerator ShrinkNails ()
		{
			float endTime = Time.time + 0.5f;
			while (Time.time <= endTime) {
				// The factor runs from 0 to 1 over 0.5 s; at 0.25 s it is 0.5, giving a scale of
				// 0.65.
				transform.parent.localScale = Vector3.Lerp (Vector3.one, new Vector3(0.3f, 0.3f, 0.3f), 1 - (endTime - Time.time) / 0.5f);
				yield return null;
			}
			// Snaps to the exact end scale, because the last frame's factor is usually just under
			// 1.
			transform.parent.localScale = new Vector3 (0.3f, 0.3f, 0.3f);
			StartCoroutine (PutNailsInbag ());
		}

		IEnumerator PutNailsInbag ()
		{
			float endTime = Time.time + 0.25f;
			float fromPosX = transform.parent.position.x;
			float toPosX = transform.parent.position.x + 1f;
			float fromPosY = transform.parent.position.y;

			while (Time.time <= endTime) {
				// The sine term draws an arc: at the midpoint the factor is 0.5, so the height is
				// sin(1.57), about 1 unit above the start. At both ends it is about 0.
				transform.parent.position = new Vector3(Mathf.Lerp(fromPosX, toPosX, 1 - ((endTime - Time.time) / 0.25f)), fromPosY + Mathf.Sin((1 - ((endTime - Time.time) / 0.25f)) * 3.14f), transform.parent.position.z);
				yield return null;
			}
			transform.parent.position = new Vector3(toPosX, fromPosY, transform.parent.position.z);
			bag.GetComponent<NailBag>().ContainerReceive();
			// ScaleBag also takes 0.5 s, so it has finished before this component is destroyed
			// here at about 0.75 s.
			Destroy (transform.parent.gameObject);
		}

		IEnumerator ScaleBag()
		{
			float endTime = Time.time + 0.5f;
			while (Time.time <= endTime) {
				bag.transform.localScale = Vector3.Lerp(new Vector3(0.1f, 0.1f, 0.1f), Vector3.one, 1 - (endTime - Time.time) / 0.5f);
				yield return null;
			}
			bag.transform.localScale = Vector3.one;
			// Runs after the growth ends, so the bag's sprites are drawn in the right order once
			// it is full size.
			bag.GetComponent<PickController> ().SetSpritesSortingOrders ();
		}


	}
}
