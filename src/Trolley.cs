/*
 * Lets the player drag a trolley sideways, eased toward the pointer and clamped to the limits of
 * the room it is in, then flings it with an impulse on release. Update keeps it clamped. Within
 * 0.5 of the auto-supply left edge it moves to the garage, and within 0.5 of the garage right edge
 * it moves back. A looping drag sound follows the trolley's speed until it slows down or reaches a
 * limit.
 */
using UnityEngine;
using Parse;

namespace Zalmera
{
	public class Trolley : MonoBehaviour
	{
		public ToggleAnimation autoSupplyCurtain;
		public ToggleAnimation garageCurtain;
		PickController pc;
		public bool inAutoSupply = true;
		public bool inGarage;
		Rigidbody2D rigidBody;
		Vector2 clickOffset;
		public Vector2 autoSupplyLimits;
		public Vector2 garageLimits;
		bool verifyCarPos;
		Vector2 lastPos;
		Vector2 mouseDelta;

		public AudioClip draggingSound;
		AudioController ac;

		private void Start ()
		{
			pc = GetComponent<PickController>();
			rigidBody = GetComponent<Rigidbody2D>();
			ac = SoundManager.Instance.Init (SoundManager.SoundType.Effect, draggingSound ? draggingSound.name : "no sound", 1, true, transform, true);
			pc.OnMouseDown += HandleMouseDown;
			pc.OnMouseDrag += HandleMouseDrag;
			pc.OnMouseUp += HandleMouseUp;
		}

		void HandleMouseDown ()
		{
			// A press on the trolley is forwarded to each curtain that reports itself closed.
			if(autoSupplyCurtain.closed)
				autoSupplyCurtain.HandleMouseDown();
			
			if(garageCurtain.closed)
				garageCurtain.HandleMouseDown();
			
			rigidBody.velocity = Vector2.zero;
			// clickOffset keeps the grab point under the pointer, so the trolley does not jump its
			// centre to the cursor.
			clickOffset = (Vector2)transform.position - (Vector2)InputManager.Instance.GetMousePosition;
			lastPos = transform.position;
			mouseDelta = Vector2.zero;

			ac.Play();
			verifyCarPos = false;
		}

		void HandleMouseDrag ()
		{
			// The x position, eased 10×deltaTime per frame toward the pointer
			// plus the grab offset.
			float xPos = transform.position.x;
			xPos = Mathf.Lerp(xPos, InputManager.Instance.GetMousePosition.x + clickOffset.x, Time.deltaTime * 10f);

			if(inAutoSupply)
			{
				transform.position = new Vector3(Mathf.Clamp(xPos, autoSupplyLimits.x, autoSupplyLimits.y), transform.position.y, transform.position.z);
			}
			else if(inGarage)
			{
				transform.position = new Vector3(Mathf.Clamp(xPos, garageLimits.x, garageLimits.y), transform.position.y, transform.position.z);
			}

			// mouseDelta is a smoothed displacement per frame. Its x is used as the volume, and
			// times 20 as the release impulse. For example, 0.1 units per frame gives volume 0.1
			// and an impulse of 2.
			Vector2 speed = (Vector2)transform.position - lastPos;
			mouseDelta = Vector2.Lerp(mouseDelta, speed, 30 * Time.deltaTime);
			lastPos = transform.position;
			ac.Volume = Mathf.Abs(mouseDelta.x);
		}

		void HandleMouseUp ()
		{
			// A release with no smoothed motion skips the fling and only stops the sound.
			if(Mathf.Abs(mouseDelta.x) != 0)
			{
				verifyCarPos = true;
				// Freezing Y and rotation keeps the non-kinematic trolley sliding level along its
				// track.
				rigidBody.constraints = RigidbodyConstraints2D.FreezePositionY | RigidbodyConstraints2D.FreezeRotation;
				rigidBody.isKinematic = false;
				rigidBody.AddForce(new Vector2(mouseDelta.x * 20, 0), ForceMode2D.Impulse);
			}
			else
			{
				ac.Stop();
			}
		}

		void GoToRoom (Scene.Type room, bool _inGarage, float target)
		{
			// The press is ended and velocity zeroed before the jump, so a fling does not carry
			// into the new room.
			InputManager.Instance.SimulateMUp();
			rigidBody.velocity = Vector2.zero;
			inGarage = _inGarage;
			inAutoSupply = !_inGarage;
			transform.position = new Vector3(target, transform.position.y, transform.position.z);
			ScreenManager.Instance.GoToScene(room, 0.5f);
		}

		private void Update ()
		{
			if(inAutoSupply)
			{
				transform.position = new Vector3(Mathf.Clamp(transform.position.x, autoSupplyLimits.x, autoSupplyLimits.y), transform.position.y, transform.position.z);
				if(transform.position.x < autoSupplyLimits.x + 0.5f)
				{
					// It arrives 1.5 inside the garage's right edge, past the 0.5 exit band, so it
					// does not switch straight back.
					GoToRoom(Scene.Type.Garage, true, garageLimits.y - 1.5f);
				}
			}
			else if(inGarage)
			{
				transform.position = new Vector3(Mathf.Clamp(transform.position.x, garageLimits.x, garageLimits.y), transform.position.y, transform.position.z);
				if(transform.position.x > garageLimits.y - 0.5f)
				{
					GoToRoom(Scene.Type.AutoSupply, false, autoSupplyLimits.x + 1.5f);
				}
			}
			
			if(verifyCarPos)
			{
				// A speed of 20 gives volume 1. The sound stops below a speed of 0.5, and tracking
				// ends below 0.1 or within 0.1 of either limit.
				ac.Volume = Mathf.Abs(rigidBody.velocity.x / 20);
				if(Mathf.Abs(rigidBody.velocity.x) <= 0.1f)
				{
					verifyCarPos = false;
				}
				if(Mathf.Abs(rigidBody.velocity.x) <= 0.5f && ac != null)
				{
					ac.Stop();
				}
				if(inAutoSupply)
				{
					if(autoSupplyLimits.y - transform.position.x < 0.1f || transform.position.x - autoSupplyLimits.x < 0.1f)
					{
						ac.Stop();
						verifyCarPos = false;
					}
				}
				else if(inGarage)
				{
					if(garageLimits.y - transform.position.x < 0.1f || transform.position.x - garageLimits.x < 0.1f)
					{
						print("garage");
						ac.Stop();
						verifyCarPos = false;
					}
				}
			}
		}
	}
}
