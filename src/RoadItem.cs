/*
 * Lets a car on the road be dragged, thrown and painted. While dragging, the body is kinematic and
 * follows the pointer inside the road polygon. The car's size depends on its height, and the
 * screen scrolls when the pointer nears an edge. On release, a moving drag becomes a horizontal
 * impulse, which Update watches until the car slows down. A still release instead snaps the car
 * back inside the scene limits. PushBack and PushBackForce return the car to the road or inside
 * the limits, and the drag sound's volume follows the car's speed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Zalmera
{
	/// <summary>
	/// This script controlls the object on the road scene.
	/// </summary>
    public class RoadItem : MonoBehaviour
    {
		public PolygonCollider2D road;
		public bool rotateRims;
		/// <summary>
		/// Percentage used by UpdateScale; it sets how much smaller the car gets at the top of the
		/// road.
		/// </summary>
		public float minScaleDifference;
		public bool motor;
		public List<SpriteRenderer> spritesToPaint;
		/// <summary>
		/// One paint strength per colour index; Start adds eight entries, for indices 0–7.
		/// </summary>
		public List<float> counters = new List<float>();
		public AudioClip draggingSound;
		private AudioController dragAudio = null;
        private Rigidbody2D rigidBody;
		/// <summary>
		/// True while a thrown car is coasting, so Update keeps checking its position, sound and
		/// speed.
		/// </summary>
		public bool verifyCarPos;
		private bool isMoving;
		private Vector2 mouseDelta;
		private Vector3 lastPosInScene;
		/// <summary>
		/// Car position from the previous drag frame; the difference to it gives this frame's
		/// movement.
		/// </summary>
		private Vector2 lastCarPos;
		private Vector3 leftLimit;
		private Vector3 rightLimit;
		private Vector2 clickOffset;
		private PickController pc;
		private SpriteRenderer sr;
		private bool laneChanged = false;
		private bool isSoundPlaying = false;
		private bool screenMoved = false;

		void Start()
		{
			if (draggingSound != null) {
				dragAudio = SoundManager.Instance.Init(SoundManager.SoundType.Effect, draggingSound ? draggingSound.name : "no sound", 1f, true, transform, true);
			}
			pc = GetComponent<PickController> ();
			rigidBody = GetComponent<Rigidbody2D> ();
			sr = transform.GetChild(0).GetComponent<SpriteRenderer> ();
			pc.SetSpritesSortingOrders ();
			pc.OnMouseDown += HandleMouseDown;
			pc.OnMouseDrag += HandleMouseDrag;
			pc.OnMouseUp += HandleMouseUp;

			for(int i = 0; i <= 7; i++)
			{
				counters.Add(0f);
			}
        }

        private void HandleMouseDown()
        {
			if (!isSoundPlaying) {
				isSoundPlaying = true;
				if(dragAudio != null){
					dragAudio.Play ();
				}
			}
			// If several scenes match the selected one, the last match sets the limits.
			foreach(Scene scene in ScreenManager.Instance.Scenes)
			{
				if(scene.currentScene == ScreenManager.Instance.SelectedScene)
				{
					leftLimit = scene.Left.position;
					rightLimit = scene.Right.position;
				}
			}
			rotateRims = true;
			// Kinematic while dragging so physics does not move the car. StopAllCoroutines cancels
			// a running PushBack, so its isMoving is cleared here.
			rigidBody.isKinematic = true;
			StopAllCoroutines ();
			isMoving = false;
			// Keeps the grab point under the pointer, so the car does not jump its center to the
			// cursor.
			clickOffset = transform.position - InputManager.Instance.GetMousePosition;
			lastCarPos = transform.position;
			mouseDelta = Vector2.zero;
			verifyCarPos = false;
        }

        private void HandleMouseDrag()
        {
			float posX = transform.position.x;
			posX = Mathf.Lerp (posX, InputManager.Instance.GetMousePosition.x + clickOffset.x, Time.deltaTime * 10f);
			float posY = transform.position.y;
			posY = Mathf.Lerp (posY, InputManager.Instance.GetMousePosition.y + clickOffset.y, Time.deltaTime * 5f);
			UpdateScale ();
			// Each axis is tested on its own against the road polygon, so the car can still slide
			// along an edge when one axis would leave it.
			if(road.OverlapPoint(new Vector2(posX, transform.position.y)))
            {
				transform.position = new Vector3 (posX, transform.position.y, transform.position.z);
			}

			if (road.OverlapPoint(new Vector2(transform.position.x, posY)))
			{
				transform.position = new Vector3 (transform.position.x, posY, transform.position.z);
			}

			Vector2 frameDelta = transform.position - (Vector3)lastCarPos;
			// Smooths the per-frame movement; on release this value decides between a throw and a
			// still release.
			mouseDelta = Vector2.Lerp (mouseDelta, frameDelta, 30f * Time.deltaTime);
			lastCarPos = transform.position;
			// Moving left makes the x scale positive and moving right makes it negative; the
			// magnitude is kept.
			if (mouseDelta.x < 0) {
				if (transform.localScale.x < 0) {
					transform.localScale = new Vector3 (-transform.localScale.x, transform.localScale.y, transform.localScale.z);
				}
			} else if (mouseDelta.x > 0) {
				if (transform.localScale.x > 0) {
					transform.localScale = new Vector3 (-transform.localScale.x, transform.localScale.y, transform.localScale.z);
				}
			}

			// The pointer in the outer 10% of the screen width scrolls the view by 10 units per
			// second.
			if (Input.mousePosition.x / Screen.width < 0.1f) {
				ScreenManager.Instance.ScreenScroll (Vector3.right * Time.deltaTime * 10f);
				screenMoved = true;
			} else if (Input.mousePosition.x / Screen.width > 0.9f) {
				ScreenManager.Instance.ScreenScroll (-Vector3.right * Time.deltaTime * 10f);
				screenMoved = true;
			} else {
				screenMoved = false;
			}
			if (screenMoved) {
				// While scrolling with the car outside the limits, this returns early, so
				// mouseDelta keeps its value and the volume is not updated.
				if(transform.position.x > rightLimit.x || transform.position.x < leftLimit.x)
				{
					return;
				}
				// Clearing the movement here means a release right after a scroll inside the
				// limits counts as a still release.
				mouseDelta = Vector2.zero;
				screenMoved = false;
			}
			if (dragAudio != null)
			{
				dragAudio.Volume = Mathf.Abs (mouseDelta.x);
			}
		}

		private void HandleMouseUp()
		{

			if (Mathf.Abs (mouseDelta.x) != 0f) {
				verifyCarPos = true;
				// Freezing y and rotation makes the throw purely horizontal.
				rigidBody.constraints = RigidbodyConstraints2D.FreezePositionY | RigidbodyConstraints2D.FreezeRotation;
				rigidBody.isKinematic = false;
				// The impulse is 20 times the smoothed frame movement, so a faster drag throws
				// farther.
				rigidBody.AddForce (new Vector2(mouseDelta.x * 20f, 0), ForceMode2D.Impulse);
			} else {
				if (transform.position.x > rightLimit.x) {
					StartCoroutine(PushBack (new Vector3(rightLimit.x, transform.position.y, transform.position.z)));
				}
				if (transform.position.x < leftLimit.x) {
					StartCoroutine(PushBack (new Vector3(leftLimit.x, transform.position.y, transform.position.z)));
				}
				isSoundPlaying = false;
				if (dragAudio != null) {
					dragAudio.Stop ();
				}
			}
		}

		public void PaintTheCar(int nr, Color paintColor)
		{
			// Each call lowers every counter, nr included, by 0.05 with a floor of 0, then raises
			// counters[nr] by 0.05. From zero, counters[nr] ends at 0.05, so the sprites move
			// about 5% of the way toward paintColor. Nothing changes once counters[nr] is at or
			// above 0.55.
			if (counters[nr] < 0.55f) {
				for (int u = 0; u <= 7; u++) {
					counters [u] -= 0.05f;
					if (counters [u] < 0) {
						counters [u] = 0f;
					}
				}
				counters [nr] += 0.05f;
				foreach (SpriteRenderer sr in spritesToPaint) {
					sr.color = Color.LerpUnclamped (sr.color, paintColor, counters [nr]);
				}
			}
		}

		IEnumerator PushBack(Vector3 toPos)
		{
			isMoving = true;
			float endTime = Time.time + 0.2f;
			Vector3 fromPos = transform.position;
			while (Time.time <= endTime) {
				// The factor reaches 1 after 0.2 s; at 0.1 s it is 0.5, so the car is halfway
				// there.
				transform.position = Vector3.Lerp (fromPos, toPos, 1 - (endTime - Time.time) * 5f);
				yield return null;
			}
			transform.position = toPos;
			isMoving = false;
			// Ends the coast check, since the car is now at a known good spot.
			verifyCarPos = false;
		}

		private void PushBackForce()
		{
			if (transform.position.x > rightLimit.x) {
				rotateRims = true;
				rigidBody.velocity = Vector2.zero;
				// The impulse is four times the overshoot. A car 0.5 units past the right limit
				// gets an impulse of -2.
				rigidBody.AddForce (new Vector2((rightLimit.x - transform.position.x) * 4, 0f), ForceMode2D.Impulse);
			} else if (transform.position.x < leftLimit.x) {
				rotateRims = true;
				rigidBody.velocity = Vector2.zero;
				rigidBody.AddForce (new Vector2((leftLimit.x - transform.position.x) * 4, 0f), ForceMode2D.Impulse);
			}
		}

		public void UpdateScale()
		{
			// Height as a percentage of 5 units. With minScaleDifference 0.2 and y 2.5: perc is 50,
			// reduction is 0.1, scale is 0.9. The sign of x keeps the facing.
			float perc = transform.position.y / 5f * 100;
			float reduction = minScaleDifference / 100f * perc;
			if (transform.localScale.x > 0) {
				transform.localScale = new Vector3 (1f - reduction, 1f - reduction, 1f - reduction);
			} else {
				transform.localScale = new Vector3 (-(1f - reduction), 1f - reduction, 1f - reduction);
			}
		}

		void Update()
		{
			if (rotateRims) {
				foreach (CircleCollider2D rim in GetComponentsInChildren<CircleCollider2D>()) {
					if (transform.localScale.x > 0) {
						// The angle follows the car's x position, so the rims turn as the car
						// travels. At x = 2 it is -50°, and the sign depends on facing.
						rim.transform.localEulerAngles = new Vector3 (0f, 0f, -transform.position.x * 25f);
					} else {
						rim.transform.localEulerAngles = new Vector3 (0f, 0f, transform.position.x * 25f);
					}
				}
			}

			if (verifyCarPos) {
				if (road.OverlapPoint(transform.position)) {
					// Remembers the last point inside the road polygon, so a car that leaves it is
					// pushed back to that x.
					lastPosInScene = transform.position;
				} else {
					// Stops a new PushBack from starting on every frame while one is already
					// running.
					if (!isMoving) {
						rigidBody.velocity = Vector2.zero;
						StartCoroutine(PushBack(new Vector3(lastPosInScene.x, transform.position.y, transform.position.z)));
					}
				}
				if (dragAudio != null) {
					dragAudio.Volume = Mathf.Abs (rigidBody.velocity.x / 20f);
				}
				// Below 0.1 units per second the coast counts as over. Any overshoot past the
				// limits is then corrected by force.
				if (Mathf.Abs (rigidBody.velocity.x) <= 0.1f) {
					verifyCarPos = false;
					rotateRims = false;
							
					if (transform.position.x > rightLimit.x || transform.position.x < leftLimit.x) {
						PushBackForce ();
					}
				}
				// The sound stops at a higher speed than the coast check, so it goes quiet before
				// the car fully stops.
				if (Mathf.Abs (rigidBody.velocity.x) <= 0.5f) {
					isSoundPlaying = false;
					if (dragAudio != null) {
						dragAudio.Stop ();
					}
				}
			}
		}
	}
}
