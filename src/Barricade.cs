/*
 * Runs a road barrier. It starts closed with its arrow sprite blinking. When its child Container
 * receives an object, it opens. It then checks the on-road cars every 5 seconds and closes only
 * once no car's collider spans its x position. Closing lets the container accept objects again and
 * restarts the blinking.
 */
using UnityEngine;

namespace Zalmera {
public class Barricade : MonoBehaviour
{
	public Transform onRoadCars;
	public SpriteRenderer arrowSr;

	Animator anim;
	Container cardContainer;
	public bool isClosed = true;
	 

	void Start() {
		anim = GetComponent<Animator>();
		StartBlinking();
		cardContainer = GetComponentInChildren<Container>();
		cardContainer.OnReceivedObject += HandleReceivedObject;
		isClosed = true;
	}

	void HandleReceivedObject(PickController pc) {
		OpenBarricade();
	}

	public void OpenBarricade() {
		if (isClosed) {
			anim.Play("Open");
			isClosed = false;
			StopBlinking();
			// StopBlinking has already called CancelInvoke, which cancels every pending invoke.
			// The close check must therefore be scheduled after it, or it would be cancelled too.
			Invoke("CloseBarricadeIfNoCar", 5f);
		}
	}

	void CloseBarricadeIfNoCar() {
		foreach (CarTest car in onRoadCars.GetComponentsInChildren<CarTest>()) {
			Bounds b = car.GetComponent<BoxCollider2D>().bounds;
			// A car whose body spans the barricade's x stands under it: look again later.
			if (b.min.x < transform.position.x && b.max.x > transform.position.x) {
				Invoke("CloseBarricadeIfNoCar", 5f);
				return;
			}
		}
		CloseBarricade();
	}

	public void CloseBarricade() {
		anim.Play("Close");
		isClosed = true;
		cardContainer.DoNotAcceptAnything = false;
		StartBlinking();
	}

	public void StartBlinking() {
		arrowSr.enabled = true;
		// StartBlinking and StartBlinking1 schedule each other 0.5 s apart, so the arrow keeps
		// toggling until StopBlinking's CancelInvoke breaks the loop.
		Invoke("StartBlinking1", 0.5f);
	}

	void StartBlinking1() {
		arrowSr.enabled = false;
		Invoke("StartBlinking", 0.5f);
	}

	public void StopBlinking() {
		CancelInvoke();
		arrowSr.enabled = false;
	}

}

}
