/*
 * Fades its sprite in over 1 second, keeps it fully opaque for 60 seconds, then fades it out over
 * 1 second. It is left invisible but not destroyed.
 */
using System.Collections;
using UnityEngine;

namespace Zalmera {

public class GraffitiObject : MonoBehaviour
{
	SpriteRenderer sr;

	void Start() {
		sr = GetComponent<SpriteRenderer>();

		StartCoroutine(FadeIn());
	}

	IEnumerator FadeIn() {
		float endTime = Time.time + 1f;
		while (Time.time <= endTime) {
			sr.color = new Color(1, 1, 1, 1 - (endTime - Time.time));
			yield return null;
		}
		// Alpha is set exactly after the loop because the last frame can end short of 1.
		sr.color = new Color(1, 1, 1, 1);

		StartCoroutine(FadeOut());
	}

	IEnumerator FadeOut() {
		yield return new WaitForSeconds(60);
		
		float endTime = Time.time + 1f;
		while (Time.time <= endTime) {
			sr.color = new Color(1, 1, 1, endTime - Time.time);
			yield return null;
		}
		sr.color = new Color(1, 1, 1, 0);
	}
}

}
