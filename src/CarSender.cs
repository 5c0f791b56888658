/*
 * Sends the car furthest to the right on the road away when its button is clicked. HandleMouseDown
 * picks the child CarTest with the largest local x above 130. SendCar invokes the car's open
 * doors, drives it to x 255 in 1 second and drops anyone seated. It then returns the car to its
 * start position, marks it unpurchased, adds it to carSlots.unPurchasedCars and clears foundCar.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Zalmera {

public class CarSender : MonoBehaviour
{
	public CarSlots carSlots;
	public Transform onRoadCars;
	public SpriteRenderer redLightButton;

	PickController pc;
	bool clicked;
	bool carIsNear;
	CarTest foundCar;

	void Start() {
        pc = GetComponent<PickController>();
        pc.OnMouseDown += HandleMouseDown;
    }

    void HandleMouseDown() {
		if (!clicked) {
			// posX stays 0 when no car is past 130, and then no car is chosen.
			float posX = 0;
			foreach (CarTest car in onRoadCars.GetComponentsInChildren<CarTest>()) {
				// Example: cars at 90, 140 and 180 give posX 180, while cars at 90 and 120 leave
				// posX at 0.
				if (car.transform.localPosition.x > 130) {
					if (car.transform.localPosition.x > posX) {
						posX = car.transform.localPosition.x;
					}
				}
			}

			// This second pass matches the exact x found. If two cars share it, the later child is
			// the one chosen.
			foreach (CarTest car in onRoadCars.GetComponentsInChildren<CarTest>()) {
				if (posX > 130 && car.transform.localPosition.x == posX)
					foundCar = car;
			}

			if (foundCar != null) {
				StartCoroutine(SendCar());
			}
        }
    }

    IEnumerator SendCar() {
        GetComponent<PolygonCollider2D>().enabled = false;
        foundCar.GetComponent<Rigidbody2D>().velocity = Vector2.zero;

		// Each door that is open has its own click handler invoked before the car drives off.
		foreach (var door in foundCar.GetComponentsInChildren<CarDoor>()) {
			if (door.open) {
				door.HandleMouseDown();
			}
		}

		foundCar.GetComponent<PickController>().isCar = false;

		// verificar se carro esta espelhado//

		if (foundCar.transform.localScale.x < 0)
			foundCar.transform.localScale = new Vector3(-foundCar.transform.localScale.x, foundCar.transform.localScale.y, foundCar.transform.localScale.z);
	 
		float endTime = Time.time + 1;
		redLightButton.enabled = false;

		Vector3 from = foundCar.transform.position;
		Vector3 to = new Vector3(255, foundCar.transform.position.y, foundCar.transform.position.z);

		while(endTime - Time.time > 0) {
			// Over 1 s the lerp factor runs from 0 to 1. With 0.25 s left it is 0.75.
			foundCar.transform.position = Vector3.Lerp(from, to, 1 - (endTime - Time.time));

			yield return null;
		}
				
		yield return new WaitForSeconds(0.1f);
		
		//DEBUG - retirar pessoa dentro do carro

		foreach (Container con in foundCar.GetComponentsInChildren<Container>()) {
			if (con.tagName == TagName.SittingArea) {
				if (!con.IsEmpty) {
					con.transform.GetChild(0).SetParent(null);
				}
			}
		}
		//DEBUG - retirar pessoa dentro do carro

		foundCar.transform.position = foundCar.startPos;
		
		redLightButton.enabled = true;
        clicked = false;
		foundCar.CarIsPurchasableAgain();
		foundCar.ItsNotWorking();
		carSlots.unPurchasedCars.Add(foundCar);
		// Clearing foundCar means the next click starts a fresh search.
		foundCar = null;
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
}

}
