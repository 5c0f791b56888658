/*
 * Singleton that holds the shared car-scene references. Awake sets Instance so that other scripts'
 * Start methods, CarCaller's among them, can read it.
 */
using UnityEngine;
using System.Collections.Generic;
using BGE;

namespace Zalmera {
public class CarManager : MonoBehaviour
{
	public static CarManager Instance;

	public Container trashContainer;
	public ButtonGoToScene carDealerShipButton;
	public Vector2 carDealerShipPos;
	public Vector2 leftSocketLimitX, rightSocketLimitX;
	public Transform leftCarSlot,rigthCarSlot, carParent;
	public List<CarTest> cars = new List<CarTest>();

	void Start() {
	}

	void Awake() {
		Instance = this;
	}
}

}
