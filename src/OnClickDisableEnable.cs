/*
 * Each click toggles a child sprite and the optional secondaryDark sprite, starting from off. It
 * sets the optional ToggleAnimation's dontAnimate to match the on state and plays an optional
 * switch sound.
 */
using UnityEngine;

namespace Zalmera {
public class OnClickDisableEnable : MonoBehaviour {

	public SpriteRenderer secondaryDark;
	public ToggleAnimation ta;
	public AudioClip switchSound;
	
	PickController pc;
	bool isOn;
	SpriteRenderer sr;

	// Use this for initialization
	void Start () {
		pc = GetComponent<PickController>();
		sr = GetComponentInChildren<SpriteRenderer>();
		pc.OnMouseDown += HandleMouseDown;
	}

	void HandleMouseDown() {
		if (switchSound != null)
			SoundManager.Instance.Play(SoundManager.SoundType.Effect, switchSound.name);

		if (isOn) {
			isOn = false;
			if (ta != null) {
				ta.dontAnimate = false;
			}
		} else {
			isOn = true;
			if (ta != null) {
				ta.dontAnimate = true;			
			}
		}
		sr.enabled = isOn;
		if (secondaryDark != null) {
			secondaryDark.enabled = isOn;
		}
	}
}

}
