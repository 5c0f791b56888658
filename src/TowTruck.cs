/*
 * Runs a tow truck that finds the nearest car with a flat tire, drives in from off-screen, lifts
 * it and carries it to the garage, then drives back to where it started. BeginTowJob starts the
 * TowJob coroutine, which picks the target through FindTheCar. Each of its timed lerps also moves
 * the camera through FollowedByCamera, spins both sets of rims and refreshes sorting orders. If
 * the garage container is occupied, the car in it is discarded and slid to fixedCarPos while a
 * fresh TowJob runs. LetCar undoes the lift on brokenCar, so it needs a TowJob to have set that
 * field first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Zalmera
{
	public class TowTruck : MonoBehaviour
	{
		public PolygonCollider2D road;
		private Rigidbody2D rigidBody;
		private PickController pc;
		private Vector2 clickOffset;
		private Vector2 lastCarPos;
		private bool isMoving;
		private bool verifyCarPos;
		private Vector2 mouseDelta;
		private Vector3 lastPosInScene;
		private Vector3 leftLimit;
		private Vector3 rightLimit;
		public bool isDragged { get; set; }

		public CarTest carToLift;
		public ToggleAnimation garage;

		public Transform garageCarPosition;
		public ToggleAnimation carWash;
		public Transform carWashCarPosition;
		public PickController Switch;
		public SpriteRenderer craneSr;
		public Sprite craneUpSprite;
		public Sprite switchOnSprite;
		public BoxCollider2D scanCarBc2d;
		public Transform cranePos;

		public bool onTopLane;
		public bool inHighWay;
		public LayerMask layerMask;

		public float minScaleDifference;
		public float testDistance;
		public Transform leftRim;
		public Transform rightRim;
		public Transform leftCar { get; set; }
		public Container sittingContainer;

		public GameObject menuButtons;

		public GameObject backButton;

		/// <summary>
		/// TowJob clears this caller's pressed flag once a flat-tired car has been found.
		/// </summary>
		[HideInInspector]
		public TowTruckCaller towCaller;

		private Sprite craneDownSprite;
		private Sprite switchOffSprite;
		private SpriteRenderer switchSr;

		//General
		private bool alreadyCalled;
		private bool alreadCalledGoTo;
		private Vector3 carPosBeforeLifting;
		private Vector3 selfPosBeforeLifting;
		private bool carIsLifted;
		private CarTest liftedCar;
		private bool invokeCalled;
		private float carTruckDistance;
		private float oldScale;
		public bool craneIsUp { get; set; }
		public Transform fixedCarPos;
		public Transform garagePlace;
		public Container garageContainer;
		/// <summary>
		/// Set by TowJob and read by LetCar, which reverses the lift on this car.
		/// </summary>
		private CarTest brokenCar;
		private ToggleAnimation garageDoor;

		private List<Container> containers = new List<Container>();
		private List<Transform> rims = new List<Transform>();
		/// <summary>
		/// Candidates gathered by FindTheCar; kept between calls until a garage-bound tow finishes.
		/// </summary>
		private List<CarTest> brokenCars = new List<CarTest>();

		private Vector3 startPos;

		/// <summary>
		/// Caches the start position, components and the original crane and switch sprites, which
		/// LetCar puts back.
		/// </summary>
		void Start()
		{
			startPos = transform.position;
			pc = GetComponent<PickController>();
			rigidBody = GetComponent<Rigidbody2D>();
			switchSr = Switch.GetComponentInChildren<SpriteRenderer>();
			garageDoor = garagePlace.GetComponentInParent<ToggleAnimation>();
			craneDownSprite = craneSr.sprite;
			switchOffSprite = switchSr.sprite;

		}

		/// <summary>
		/// Together with SwitchBlinking1 this rescheduling pair pulses the switch between 1.1 and 1
		/// scale every 0.4 s, repeating for as long as the invokes keep firing.
		/// </summary>
		void SwitchBlinking()
		{
			switchSr.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);

			Invoke("SwitchBlinking1", .4f);
		}

		void SwitchBlinking1()
		{
			switchSr.transform.localScale = Vector3.one;

			Invoke("SwitchBlinking", .4f);
		}

		/// <summary>
		/// If no scene matches the selected one, the limits from the previous call are kept. The
		/// camera x is the truck x minus 5, clamped so half the camera width stays inside the
		/// limits with a 0.01 margin. With limits 0 and 40 and width 10, the range is 5.01 to
		/// 34.99, so a truck at x 8 puts the camera at 5.01.
		/// </summary>
		public void FollowedByCamera()
		{
			foreach (Scene scene in ScreenManager.Instance.Scenes)
			{
				if (scene.currentScene == ScreenManager.Instance.SelectedScene)
				{
					leftLimit = scene.Left.position;
					rightLimit = scene.Right.position;
				}
			}

			Camera.main.transform.position = new Vector3
			(
				Mathf.Clamp
				(
					transform.position.x - 5f,
					leftLimit.x + Camera2D.Instance.Width / 2f + .01f,
					rightLimit.x - Camera2D.Instance.Width / 2f - .01f
				), Camera.main.transform.position.y,
					Camera.main.transform.position.z
			);
		}

		/// <summary>
		/// Shrinks the truck linearly with height: dif equals minScaleDifference times y divided by
		/// 5. With minScaleDifference 0.2 and y 2.5, total is 50, dif is 0.1 and the scale is 0.9.
		/// A negative y enlarges it.
		/// </summary>
		public void UpdateScale()
		{
			float total = transform.position.y / 5f * 100;
			float dif = (minScaleDifference / 100f) * total;
			transform.localScale = new Vector3(1f - dif, 1f - dif, 1f - dif);
		}

		/// <summary>
		/// Only cars outside any Container with at least one flat tire are added, without
		/// duplicates. The nearest one to the truck is returned, or null if there are none. Because
		/// the comparison is strict, ties keep the earlier list entry.
		/// </summary>
		private CarTest FindTheCar()
		{
			foreach (var car in CarManager.Instance.cars)
			{
				if (car.GetComponentInParent<Container>() == null)
				{
					foreach (var tire in car.GetComponentsInChildren<TierItem>())
					{
						if (tire.isFlat && !brokenCars.Contains(car) && car.GetComponentInParent<Container>() == null)
						{
							brokenCars.Add(car);
						}
					}
				}
			}

			CarTest brokenCar = null;

			if (brokenCars.Count > 0)
			{
				brokenCar = brokenCars[0];

				foreach (var car in brokenCars)
				{
					if (Vector3.Distance(car.transform.position, transform.position) < Vector3.Distance(brokenCar.transform.position, transform.position))
					{
						brokenCar = car;
					}
				}
			}
			return brokenCar;
		}

		/// <summary>
		/// Rolls each rim by 25 degrees per unit of truck x. The loop returns at the first collider
		/// that belongs to a CarTest, so it stops there once the lifted car is parented to the
		/// truck.
		/// </summary>
		private void RotateRims()
		{
			foreach (var rim in GetComponentsInChildren<CircleCollider2D>())
			{
				if (rim.GetComponentInParent<CarTest>() != null)
				{
					return;
				}
				rim.transform.localEulerAngles = new Vector3(0f, 0f, -transform.position.x * 25);
			}
			return;
		}

		IEnumerator TowJob()
		{
			brokenCar = FindTheCar();
			// With no flat car found, the job ends without touching towCaller or the UI.
			if (!brokenCar)
			{
				yield break;
			}
			towCaller.pressed = false;

			if (garageContainer.IsEmpty)
			{
				// Picking moves to the Water layer and the menu is hidden for the whole job.
				// L_PICK and the buttons are restored at the end.
				InputManager.Instance.pickLayer = LayerMask.GetMask("Water");
				menuButtons.SetActive(false);

				backButton.SetActive(false);
				brokenCar.GetComponent<Rigidbody2D> ().velocity = Vector2.zero;
				brokenCar.verifyCarPos = false;
				brokenCar.rotateRims = false;
				brokenCar.GetComponent<PickController>().isCar = false;

				pc.SetSpritesSortingOrders();

				// The truck starts 20 units right of the camera, level with the car.
				transform.position = new Vector3
				(Camera.main.transform.position.x + 20, brokenCar.transform.position.y, transform.position.z);
				Vector3 fromPos = transform.position;

				// Aligns cranePos with the car's front, or with its back when carBack is active.
				// For example, a car x of 10, a front local x of 3 and a crane local x of -2 give
				// a target x of 15.
				Vector3 toPos = new Vector3
				(brokenCar.transform.position.x + brokenCar.carFront.transform.localPosition.x - cranePos.localPosition.x, transform.position.y, transform.position.z);
				if (brokenCar.carBack.activeSelf)
				{
					toPos = new Vector3
					(brokenCar.transform.position.x - brokenCar.carBack.transform.localPosition.x - cranePos.localPosition.x, transform.position.y, transform.position.z);
				}

				// t rises from 0 to 1 over one second. The last frame can overshoot, so the
				// position is snapped to toPos afterwards.
				float endTime = Time.time + 1f;
				while (Time.time <= endTime)
				{
					transform.position = Vector3.Lerp(fromPos, toPos, 1f - (endTime - Time.time));
					FollowedByCamera();
					pc.SetSpritesSortingOrders();
					RotateRims();
					brokenCar.RotateLeftRims();
					brokenCar.RotateRightRims();
					yield return null;
				}
				transform.position = toPos;

				yield return new WaitForSeconds(.5f);

				craneSr.sprite = craneUpSprite;
				switchSr.sprite = switchOnSprite;
				// The 2.718 raise and the 18-degree tilt must match the values LetCar reverses.
				brokenCar.transform.position = new Vector3
				(brokenCar.transform.position.x, brokenCar.transform.position.y + 2.718f, brokenCar.transform.position.z);

				if (brokenCar.carFront.activeSelf)
				{
					brokenCar.transform.RotateAround(brokenCar.carFront.transform.position, new Vector3(0, 0, 1), 18);
				}
				else
				{
					brokenCar.transform.RotateAround(brokenCar.carBack.transform.position, new Vector3(0, 0, 1), 18);
				}

				brokenCar.GetComponent<PickController>().SetSortingOrderTo(craneSr.sortingOrder, craneSr.sortingLayerName);
				// Parenting the car makes it travel with the truck.
				brokenCar.transform.SetParent(transform);
				brokenCar.TireLiftInAir(true);

				yield return new WaitForSeconds(.5f);

				if (garageDoor.closed)
				{
					garageDoor.HandleMouseDown();
				}

				fromPos = transform.position;
				toPos = garagePlace.transform.position;

				// This is a two-second move, so the remaining time is divided by 2 to keep t
				// between 0 and 1.
				endTime = Time.time + 2f;
				while (Time.time <= endTime)
				{
					transform.position = Vector3.Lerp(fromPos, toPos, 1f - (endTime - Time.time) / 2f);
					brokenCar.ScanForContainer();
					FollowedByCamera();
					pc.SetSpritesSortingOrders();
					RotateRims();
					brokenCar.RotateLeftRims();
					brokenCar.RotateRightRims();
					yield return null;
				}
				transform.position = toPos;

				yield return new WaitForSeconds(.5f);

				fromPos = transform.position;
				endTime = Time.time + 2f;
				while (Time.time <= endTime)
				{
					transform.position = Vector3.Lerp(fromPos, startPos, 1f - (endTime - Time.time) / 2f);
					pc.SetSpritesSortingOrders();
					RotateRims();
					brokenCar.RotateLeftRims();
					brokenCar.RotateRightRims();
					yield return null;
				}
				transform.position = startPos;
				// Clearing the list makes the next search start from the cars that are currently
				// broken.
				brokenCars.Clear();
				
				InputManager.Instance.pickLayer = LayerMask.GetMask("L_PICK");
				menuButtons.SetActive(true);

				backButton.SetActive(true);
			}
			else
			{
				// The garage is occupied, so its car is discarded and a new TowJob starts
				// alongside. Meanwhile this coroutine slides the old car to fixedCarPos over one
				// second.
				CarTest car = garageContainer.GetComponentInChildren<CarTest>();

				garageContainer.Discard(car.GetComponent<PickController>());
				car.GetComponent<BoxCollider2D>().enabled = false;
				car.ResetTires(true);

				StartCoroutine(TowJob());

				Vector3 fromPos = car.transform.position;
				float endTime = Time.time + 1f;

				while (Time.time <= endTime)
				{
					car.transform.position = Vector3.Lerp(fromPos, fixedCarPos.position, 1f - (endTime - Time.time) / 1f);
					car.GetComponent<PickController>().SetSpritesSortingOrders();
					car.RotateLeftRims();
					car.RotateRightRims();
					car.UpdateScale();
					yield return null;
				}

				car.transform.position = fixedCarPos.position;
			}
		}
		/// <summary>
		/// Reverses the TowJob lift: it restores the sprites, undoes the tilt around the same
		/// pivot, lowers the car by 2.718 and zeroes its rotation. It then makes the car pickable
		/// again and moves the Road scene navigator to the camera.
		/// </summary>
		public void LetCar()
		{
			craneSr.sprite = craneDownSprite;
			switchSr.sprite = switchOffSprite;
			if (brokenCar.carFront.activeSelf)
			{
				brokenCar.transform.RotateAround(brokenCar.carFront.transform.position, new Vector3(0, 0, 1), -18);
			}
			else
			{
				brokenCar.transform.RotateAround(brokenCar.carBack.transform.position, new Vector3(0, 0, 1), -18);
			}

			brokenCar.TireLiftInAir(false);

			brokenCar.transform.position = new Vector3
			(brokenCar.transform.position.x, brokenCar.transform.position.y - 2.718f, brokenCar.transform.position.z);
			brokenCar.transform.localEulerAngles = Vector3.zero;
			brokenCar.GetComponent<PickController>().isCar = true;
			foreach (Scene scene in ScreenManager.Instance.Scenes)
			{
				if (scene.currentScene == Scene.Type.Road)
				{
					scene.Navigator.position = Camera.main.transform.position;
				}
			}
		}

		/// <summary>
		/// Each call starts its own TowJob coroutine.
		/// </summary>
		public void BeginTowJob()
		{
			StartCoroutine(TowJob());
		}
	}
}
