/*
 * Blows a gum bubble. GenerateBubble instantiates the prefab whose GumBubble colour matches and
 * places it at the mouth under the same parent. ScalingBubbleGum waits 1 s, grows the bubble, then
 * pops it. StopGum and OnDisable end it early. isChewing is true from GenerateBubble until one of
 * these ends it.
 */
using UnityEngine;
using System.Collections;

namespace Zalmera {

public class Mouth : MonoBehaviour
{
	public GameObject[] gumBubbles;
	public bool isChewing;

	public AudioClip blowingSound, popSound;
	AudioController ac;

	GameObject gumBubble;
	
	void Start() {
		ac = SoundManager.Instance.Init(SoundManager.SoundType.Effect, blowingSound ? blowingSound.name : "no sound", parent: transform.parent);
	}

	void OnDisable() {
		StopAllCoroutines();
		if (gumBubble != null) {
			Destroy(gumBubble);
			ac.Stop();
			isChewing = false;
		}
	}

	public void GenerateBubble(Gum.BubbleColor color) {
		isChewing = true;
		foreach (GameObject bubble in gumBubbles) {
			// If several prefabs match the colour, the last one wins.
			if (bubble.GetComponent<GumBubble>().bubbleColor == color) {
				gumBubble = Instantiate(bubble);
			}
		}
		gumBubble.transform.SetParent(transform.parent);
		gumBubble.transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -0.036f);
		gumBubble.GetComponent<SpriteRenderer>().sortingOrder = GetComponentInParent<OverriderSortOrder>().sortingOrder;
		StartCoroutine(ScalingBubbleGum());
	}

	IEnumerator ScalingBubbleGum() {
		yield return new WaitForSeconds(1f);
		ac.Play();
		float endTime = Time.time + 1.5f;
		while (Time.time <= endTime) {
			// The scale grows from 0.1 to 1.6 over 1.5 s. With 0.5 s left it is 1.1.
			gumBubble.transform.localScale = new Vector3(1.6f - (endTime - Time.time), 1.6f - (endTime - Time.time), 1.6f - (endTime - Time.time));
			yield return null;
		}
		yield return new WaitForSeconds(0.5f);
		Destroy(gumBubble);
		SoundManager.Instance.Play(SoundManager.SoundType.Effect, popSound ? popSound.name : "no sound");
		ac.Stop();
		isChewing = false;
	}

	public void StopGum() {
		StopAllCoroutines();
		Destroy(gumBubble);
		SoundManager.Instance.Play(SoundManager.SoundType.Effect, popSound ? popSound.name : "no sound");
		ac.Stop();
		isChewing = false;
	}
}

}
