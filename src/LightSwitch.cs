/*
 * Each click toggles a child sprite, starting from off, and plays onSound or offSound to match the
 * new state.
 */
using UnityEngine;

namespace Zalmera {
public class LightSwitch : MonoBehaviour {

	public AudioClip onSound, offSound;
	PickController pc;
	SpriteRenderer sr;
	bool isOn;

	void Start() {
		pc = GetComponent<PickController>();
		sr = GetComponentInChildren<SpriteRenderer>();
		pc.OnMouseDown += HandleMouseDown;
	}

	void HandleMouseDown() { 
		isOn = !isOn;
		sr.enabled = isOn;
		if (isOn) 
			SoundManager.Instance.Play(SoundManager.SoundType.Effect, onSound.name);
		else 
			SoundManager.Instance.Play(SoundManager.SoundType.Effect, offSound.name);
	}

}

}
