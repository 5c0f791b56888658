/*
 * Moves one car, the entry in CarManager.cars flagged theBrokenCar, on and off the road from a
 * clickable button. A first click, or any click while the car is in the dealership, runs CallCar.
 * CallCar resets and repaints the car and slides it onto the road over 3 seconds. A later click
 * runs SendCar, which drives the car off to x 255 and puts it back at its start position. The
 * clicked flag and the disabled PolygonCollider2D keep further clicks out while either coroutine
 * runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Zalmera {

public class CarCaller : MonoBehaviour
{
	public CarSlots carSlots;
	public Transform onRoadCars;
	public SpriteRenderer redLightButton;
	public CarTest brokenCan;

	public AudioClip clickSound;
	public AudioClip carBeepSound, commingSound, sendingSound;

	public List<Color> colors = new List<Color>();
	public Vector2 carPosOnRoad = new Vector2(100, -2.5f);

	PickController pc;
	/// <summary>
	/// clicked blocks re-entry while a coroutine runs. The coroutines clear it at their end, and so
	/// does the branch that ignores a click.
	/// </summary>
	bool clicked;
	/// <summary>
	/// carOnScene decides whether the next click calls the car or tries to send it.
	/// </summary>
	bool carOnScene;

	void Start() {
		// If several cars are flagged, the last one in the list wins. If none is, brokenCan keeps
		// its Inspector value.
		foreach(CarTest ct in CarManager.Instance.cars) {
			if (ct.theBrokenCar)
				brokenCan = ct;
		}

		pc = GetComponent<PickController>();
		pc.OnMouseDown += HandleMouseDown;
	}

	void HandleMouseDown() {
		if (!clicked) {		
			clicked = true;
			SoundManager.Instance.Play(SoundManager.SoundType.Effect, clickSound.name);

			// The dealership case is checked before carOnScene, so it always calls the car back,
			// whatever carOnScene holds.
			if (brokenCan.inCarDealerShip)
			{
				StartCoroutine(CallCar()); 
				carOnScene = true;
				return;
			}

			// Sending needs the car free of any Container parent and both tyre containers holding
			// a TierItem that is not flat. Failing that, the click is ignored and clicked is
			// reset.
			if (!carOnScene) {
				StartCoroutine(CallCar());
				carOnScene = true;
			} else if (brokenCan.GetComponentInParent<Container>() == null
					&& !brokenCan.leftTierCon.IsEmpty && !brokenCan.rightTierCon.IsEmpty
					&& !brokenCan.leftTierCon.GetComponentInChildren<TierItem>().isFlat && !brokenCan.rightTierCon.GetComponentInChildren<TierItem>().isFlat) {
				carOnScene = false;
				StartCoroutine(SendCar());
			} else clicked = false;
		}
	}

	void PlayComming() {
		SoundManager.Instance.Play(SoundManager.SoundType.Effect, commingSound.name);
	}

	void PlaySending() {
		SoundManager.Instance.Play(SoundManager.SoundType.Effect, sendingSound.name);
	}

	IEnumerator CallCar() {

		Invoke("PlayComming", 1.5f);

		// The car leaves the left slot's sale list and its purchase flags are reset before it
		// reappears on the road.
		CarManager.Instance.leftCarSlot.GetComponentInParent<CarSlots>().carsForSelling.Remove(brokenCan);
		brokenCan.CarIsPurchasableAgain();
		brokenCan.verifyCarPos = false;
		brokenCan.rotateRims = false;
		brokenCan.transform.SetParent(CarManager.Instance.carParent);

		// verificar se carro esta espelhado//

		if (brokenCan.transform.localScale.x < 0)
			brokenCan.transform.localScale = new Vector3(-brokenCan.transform.localScale.x, brokenCan.transform.localScale.y, brokenCan.transform.localScale.z);
		
		brokenCan.GetComponent<PickController>().isCar = false;
		brokenCan.transform.position = brokenCan.startPos;
		
		brokenCan.inCarDealerShip = false;
		brokenCan.carPurchased = false;
		PaintCar ();
		GetComponent<PolygonCollider2D>().enabled = false;

		// The drive lasts 3 s. With 1.5 s left the lerp factor is 1 - 1.5/3 = 0.5, halfway between
		// the start position and carPosOnRoad.
		float endTime = Time.time + 3;
		redLightButton.enabled = false;
		
		brokenCan.CreateDefects();
		brokenCan.UpdateScale();

		// isCar is switched back to false right after the sorting call, so PickController treats
		// the object as a car only for that call until the drive ends.
		brokenCan.GetComponent<PickController>().isCar = true; //para gerar as sombras que o carro deve ter
		brokenCan.GetComponent<PickController>().SetSpritesSortingOrders();
		brokenCan.GetComponent<PickController>().isCar = false;

		Vector3 from = brokenCan.transform.localPosition;
		Vector3 to = new Vector3(carPosOnRoad.x, carPosOnRoad.y, brokenCan.transform.localPosition.z); 
		
		while(endTime - Time.time > 0) {
			brokenCan.transform.localPosition = Vector3.Lerp(from, to, 1 - (endTime - Time.time) / 3);
			brokenCan.verifyCarPos = false;
			brokenCan.rotateRims = false;
			yield return null;
		}
	
		SoundManager.Instance.Play(SoundManager.SoundType.Effect, carBeepSound.name);
		redLightButton.enabled = true;
		clicked = false;
		// After the beep, a 0.2 s pause comes before the car is marked purchased, gets its car
		// sorting back and the button collider is re-enabled.
		yield return new WaitForSeconds(0.2f);
		brokenCan.carPurchased = true;
		brokenCan.GetComponent<PickController>().isCar = true;
		brokenCan.GetComponent<PickController>().SetSpritesSortingOrders();
		brokenCan.GetComponentInChildren<StickerController>().CarWasPurchased();
		brokenCan.verifyCarPos = false;
		brokenCan.rotateRims = false;
		GetComponent<PolygonCollider2D>().enabled = true;
	}

	IEnumerator SendCar() {
		PlaySending();
		GetComponent<PolygonCollider2D>().enabled = false;
		brokenCan.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		brokenCan.GetComponent<PickController>().isCar = false;

		brokenCan.rotateRims = false;
		brokenCan.verifyCarPos = false;

		if (brokenCan.transform.localScale.x < 0)
			brokenCan.transform.localScale = new Vector3(-brokenCan.transform.localScale.x, brokenCan.transform.localScale.y, brokenCan.transform.localScale.z);

		// Sending takes 1.5 s and uses Slerp toward x 255, keeping the car's y and z.
		float endTime = Time.time + 1.5f;
		redLightButton.enabled = false;

		Vector3 from = brokenCan.transform.position;
		Vector3 to = new Vector3(255, brokenCan.transform.position.y, brokenCan.transform.position.z);

		while(endTime - Time.time > 0) {
			brokenCan.transform.position = Vector3.Slerp(from,to, 1 - (endTime - Time.time) / 1.5f);
			brokenCan.rotateRims = false;
			brokenCan.verifyCarPos = false;
			yield return null;
		}
		yield return new WaitForSeconds(0.1f);

		//DEBUG - retirar pessoa dentro do carro

		foreach (Container con in brokenCan.GetComponentsInChildren<Container>()) {
			if (con.tagName == TagName.SittingArea) {
				if (!con.IsEmpty) {
					con.transform.GetChild(0).SetParent(null);
				}
			}
		}
		//DEBUG - retirar pessoa dentro do carro

		brokenCan.transform.position = brokenCan.startPos;

		redLightButton.enabled = true;
		clicked = false;
		brokenCan.CarIsPurchasableAgain();
		brokenCan.ItsNotWorking();
		brokenCan.rotateRims = false;
		brokenCan.verifyCarPos = false;
		GetComponent<PolygonCollider2D>().enabled = true;
	}

	IEnumerator RedLightBlinking() {
		redLightButton.enabled = false;
		yield return new WaitForSeconds(0.4f);
		redLightButton.enabled = true;
		yield return new WaitForSeconds(0.4f);
		redLightButton.enabled = false;
		yield return new WaitForSeconds(0.4f);
		redLightButton.enabled = true;

		clicked = false;
	}

	/// <summary>
	/// Random.Range with int arguments excludes its upper bound, so the index runs from 0 to
	/// colors.Count - 1. The one chosen colour goes on every sprite in spritesToPaint.
	/// </summary>
	void PaintCar() {
		int randomColor = Random.Range(0, colors.Count);

		foreach (SpriteRenderer item in brokenCan.spritesToPaint) {
			item.color = colors[randomColor];
		}
	}

}

}
