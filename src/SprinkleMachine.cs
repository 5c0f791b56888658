/*
 * Runs a car-wash water machine. Each spray lowers an animated water bar by one of five levels and
 * plays the machine's particles for five seconds. If a car sits in the socket, the spray also
 * swaps its soap effects for water and cleans its dirt defect. Clicking the handle when the tank
 * is below full turns it, refills the bar, then turns it back. The handleIsRotating flag and the
 * sprays counter are shared by the spray and handle coroutines, and they keep the handle locked
 * while either is running.
 */
namespace Zalmera
{
	using System.Collections;
	using UnityEngine;
	
	public class SprinkleMachine : MonoBehaviour
	{
		public ParticleSystem[] waterEffects;
		public Transform waterLevel;
		public PickController waterMachineHandle;
		public Transform carSocket;
		public int currentWaterLevel = 0;
		public AudioClip waterFillingSound;
		public AudioClip handleSound;

		private AudioController fillingAudio;
		private AudioController handleAudio;
		/// <summary>
		/// Local y drop per spent level. Five levels span about 2.475 units below the full height.
		/// </summary>
		private float decrementValue = .495f;
		private bool handleIsRotating;
		/// <summary>
		/// Counts PlayWaterEffects coroutines still inside their five-second wait. Overlapping
		/// sprays each add one.
		/// </summary>
		private int sprays;
		private SpriteRenderer leftMud;
		private SpriteRenderer rightMud;
		private CarDefect mudDefect;
		private CarTest car;
		/// <summary>
		/// Captured in Start and treated as the bar's full (level 5) position.
		/// </summary>
		private Vector3 startPosWaterLevel;
			
		private void Start()
		{
			fillingAudio = SoundManager.Instance.Init(SoundManager.SoundType.Effect, waterFillingSound ? waterFillingSound.name : "no sound", 1, true, transform, true);
			handleAudio = SoundManager.Instance.Init(SoundManager.SoundType.Effect, handleSound ? handleSound.name : "no sound", 1, true, transform, true);

			waterMachineHandle.OnMouseDown += HandleMouseDown;
			startPosWaterLevel = waterLevel.transform.localPosition;
			// Overrides any inspector value, so the machine starts full and the handle ignores
			// clicks until a spray.
			currentWaterLevel = 5;
		}

		private void HandleMouseDown()
		{
			// Refusing while a spray or rotation runs keeps two handle animations from fighting
			// over the same transform.
			if (!handleIsRotating && currentWaterLevel < 5)
				StartCoroutine(RotateWaterMachineHandle());
		}

		private IEnumerator DecrementWaterLevel()
		{
			currentWaterLevel--;
			var endTime = Time.time + 5f;
			var fromPos = waterLevel.transform.localPosition;
			// Each spray lowers the bar by decrementValue from the full height, so five sprays from
			// full drop it by about 2.475, wherever an earlier spray's bar still is.
			var toPos = new Vector3(waterLevel.transform.localPosition.x, startPosWaterLevel.y - (5 - currentWaterLevel) * decrementValue, waterLevel.transform.localPosition.z);

			while (Time.time <= endTime)
			{
				// The lerp fraction runs from 0 at the start to 1 at endTime; for example, 2.5
				// seconds in gives 0.5. The final frame can stop short of 1, so the assignment
				// after the loop snaps to the target.
				waterLevel.transform.localPosition = Vector3.Lerp(fromPos, toPos, 1 - (endTime - Time.time) / 5f);
				yield return null;
			}

			waterLevel.transform.localPosition = toPos;
		}

		private IEnumerator FillWaterLevel()
		{
			fillingAudio.Play();

			// Refill time is 0.4 seconds per missing level: after three sprays, the level is 2, so
			// three levels take 1.2 seconds.
			var levelsToFill = (5 - currentWaterLevel); 

			// Marked full before animating, so a click during the refill is refused by the level
			// check.
			currentWaterLevel = 5;
			var endTime = Time.time + levelsToFill * .4f;
			var fromPos = waterLevel.transform.localPosition;
			// The refill target is a fixed local y of 1.17 and does not use the position captured
			// in Start.
			var toPos = new Vector3(waterLevel.transform.localPosition.x, 1.17f, waterLevel.transform.localPosition.z);

			while (Time.time <= endTime)
			{
				waterLevel.transform.localPosition = Vector3.Lerp(fromPos, toPos, 1 - (endTime - Time.time) / (levelsToFill *.4f));
				yield return null;
			}

			waterLevel.transform.localPosition = toPos;

			StartCoroutine(BackRotateWaterMachineHandle());
			fillingAudio.Stop();
		}
		
		private IEnumerator PlayWaterEffects()
		{
			handleIsRotating = true;
			sprays++;

			foreach (var ps in waterEffects)
			{
				ps.Play();
			}

			yield return new WaitForSeconds(5);

			// Only the last spray running stops the water and frees the handle.
			if (--sprays > 0)
				yield break;

			foreach (var ps in waterEffects)
			{
				ps.Stop();
			}

			handleIsRotating = false;
		}

		public void StartPlayWaterEffects()
		{
			if (carSocket.childCount > 0)
			{
				// The car is taken as the socket's first child. If the socket is empty, the car
				// and defect cached from an earlier call are kept.
				car = carSocket.GetChild(0).GetComponent<CarTest>();
				mudDefect = car.dirtDefect;

				StartCoroutine(StopCarBubble());
			}

			StartCoroutine(DecrementWaterLevel());
			StartCoroutine(PlayWaterEffects());

			if (mudDefect != null && mudDefect.gameObject.activeSelf)
			{
				mudDefect.GetComponent<DirtController>().CallCleanDirt();
			}


		}

		private IEnumerator StopCarBubble()
		{
			// Cancels any pending Invoke on the controller, such as a StopWaterEffects call
			// scheduled by an earlier spray.
			car.GetComponentInChildren<WaterEffectsController>().CancelInvoke();

			// Four child groups are switched half a second apart, so soapEffects and waterEffects
			// each need at least four children.
			foreach (var ps in car.soapEffects.GetChild(0).GetComponentsInChildren<ParticleSystem>())
			{
				ps.Stop();
			}

			foreach (var ps in car.waterEffects.GetChild(0).GetComponentsInChildren<ParticleSystem>())
			{
				ps.Play();
			}

			yield return new WaitForSeconds(.5f);

			foreach (var ps in car.soapEffects.GetChild(1).GetComponentsInChildren<ParticleSystem>())
			{
				ps.Stop();
			}

			foreach (var ps in car.waterEffects.GetChild(1).GetComponentsInChildren<ParticleSystem>())
			{
				ps.Play();
			}

			yield return new WaitForSeconds(.5f);

			foreach (var ps in car.soapEffects.GetChild(2).GetComponentsInChildren<ParticleSystem>())
			{
				ps.Stop();
			}

			foreach (var ps in car.waterEffects.GetChild(2).GetComponentsInChildren<ParticleSystem>())
			{
				ps.Play();
			}

			yield return new WaitForSeconds(.5f);

			foreach (var ps in car.soapEffects.GetChild(3).GetComponentsInChildren<ParticleSystem>())
			{
				ps.Stop();
			}

			foreach (var ps in car.waterEffects.GetChild(3).GetComponentsInChildren<ParticleSystem>())
			{
				ps.Play();
			}

			// Water on the car stops 30 seconds after the last group starts, unless a later spray
			// cancels this first.
			car.GetComponentInChildren<WaterEffectsController>().Invoke("StopWaterEffects", 30f);
			car.soapIsOn = false;
		}

		private IEnumerator RotateWaterMachineHandle()
		{
			handleAudio.Play();
			handleIsRotating = true;
			var from = waterMachineHandle.transform.GetChild(0).localEulerAngles;
			var to = new Vector3(0, 0, -180f);
			var endTime = Time.time + .5f;

			while (Time.time <= endTime)
			{
				waterMachineHandle.transform.GetChild(0).localEulerAngles = Vector3.Lerp(from, to, 1 - (endTime - Time.time) / .5f);
				yield return null;
			}

			waterMachineHandle.transform.GetChild(0).localEulerAngles = to;

			// handleIsRotating stays true through the whole refill and is only recomputed when the
			// back rotation ends.
			StartCoroutine(FillWaterLevel());
			handleAudio.Stop();
		}

		private IEnumerator BackRotateWaterMachineHandle()
		{
			handleAudio.Play();
			var from = waterMachineHandle.transform.GetChild(0).localEulerAngles;
			var to = new Vector3(0, 0, 360f);
			var endTime = Time.time + .5f;

			while (Time.time <= endTime)
			{
				waterMachineHandle.transform.GetChild(0).localEulerAngles = Vector3.Lerp(from, to, 1 - (endTime - Time.time) / .5f);
				yield return null;
			}

			waterMachineHandle.transform.GetChild(0).localEulerAngles = to;
			// A spray started during the refill keeps the handle locked until it ends.
			handleIsRotating = sprays > 0;
			handleAudio.Stop();
		}
	}
}
