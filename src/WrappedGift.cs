/*
 * A wrapped gift that is unwrapped by holding it still while dragging. Once the pointer has stayed
 * within 0.1 units between drag callbacks for more than 1.4 seconds in total, the gift plays a
 * sound and releases the pick. It then puts the original object in its place and deactivates
 * itself a frame later. While the pointer is held still, it wobbles by a random angle of up to two
 * degrees per callback.
 */
using UnityEngine;
using System.Collections;

namespace Zalmera {
	public class WrappedGift : MonoBehaviour {

		[HideInInspector]
		public GameObject original;

		PickController pc;
		float NonMove;
		float lastTime;
		Vector3 last;
		float Angle;
		bool right;
		public AudioClip clip;


		IEnumerator wait_frame(){
			yield return null;
			// Input stays disabled for one frame during the swap and is then re-enabled.
			InputManager.Instance.Disable = false;
			gameObject.SetActive (false);
		}

		public void Swap(){

			pc.MouseUp ();
			InputManager.Instance.Disable = true;

			StartCoroutine (wait_frame());
			original.SetActive (true);
			original.transform.position = transform.position;

			var opc = original.GetComponent<PickController> ();
			// Hands the revealed object over to physics.
			opc.RigidbodyObj.isKinematic = false;
			opc.SetSpritesSortingOrders ();

		}

		void Dragg(){
			
			if (!gameObject.activeInHierarchy)
				return;
			if (Vector2.Distance (last, InputManager.Instance.GetMousePosition) < 0.1f) {
				
				// Adds the time since the previous callback; any larger movement resets the total
				// to zero.
				NonMove += Time.time - lastTime;

				Angle = Random.Range (-2f, 2f );

				// eulerAngles.z lies between 0 and 360, so only angles below 9 degrees keep
				// wobbling; larger ones, including small negative turns such as 355, reset to
				// identity.
				if (transform.eulerAngles.z < 9 && transform.eulerAngles.z > -9) {
					transform.Rotate (0, 0, Angle);
				} else {
					transform.localRotation = Quaternion.identity;
				}
				

			} else {
				NonMove = 0;
			}
			if (NonMove > 1.4f) {

				SoundManager.Instance.Play (SoundManager.SoundType.Effect, "unwrap_gift" , 1, false, false, true, 0);

				Swap ();
				transform.localRotation = Quaternion.identity;
			}
			lastTime = Time.time;
			last = InputManager.Instance.GetMousePosition;
		}

		void Down(){
			NonMove = 0;
			last = InputManager.Instance.GetMousePosition;
			lastTime = Time.time;
		}

		void Up(){
			transform.localRotation = Quaternion.identity;
		}



		void Awake(){
			Help.FillComponent (gameObject, ref pc, Help.Fill.Default);

			pc.OnMouseDrag += Dragg;
			pc.OnMouseDown += Down;
			pc.OnMouseUp += Up;
		}


	}
}
