/*
 * After the paper hits the ground it destroys itself 120 seconds later unless it is clicked first.
 * Its destruction raises the parent ObjectSpawner's nrOfSpawns by one.
 */
using UnityEngine;

namespace Zalmera {

public class NewsPaper : MonoBehaviour {

	PickController pc;
	ObjectSpawner os;

	void Start() {
		pc = GetComponent<PickController>();
		os = GetComponentInParent<ObjectSpawner>();

		pc.OnMouseDown += HandleMouseDown;
		pc.OnHitGround += HandleOnHitGround;
		pc.OnSelfDestroy += HandleOnDestroy;
	}

	void HandleOnDestroy() {
		os.nrOfSpawns++;
	}

	void HandleMouseDown() {
		CancelInvoke();
	}

	void HandleOnHitGround(Collision2D coll) {
		Invoke("DestroyNewsPaper", 120f);
	}

	void DestroyNewsPaper() {
		pc.SelfDestroy();
	}
	 
}

}
