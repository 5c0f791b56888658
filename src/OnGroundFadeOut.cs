/*
 * Each ground contact restarts a fadeDelay-second timer. When the timer runs out, the object
 * destroys itself through its PickController.
 */
using UnityEngine;

namespace Zalmera {
public class OnGroundFadeOut : MonoBehaviour
{
	public float fadeDelay;

	PickController pc;

	void Start() {
		pc = GetComponent<PickController>();
		pc.OnGround += HandleOnGround;
	}

	void HandleOnGround(Collider2D c2d) {
		CancelInvoke();
		Invoke("DestroyObject", fadeDelay);
	}

	void DestroyObject() {
		pc.SelfDestroy();
	}

}

}
