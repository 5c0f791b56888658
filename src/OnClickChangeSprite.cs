/*
 * Each click switches srToChange between newSprite and the sprite it had at Start.
 */
using UnityEngine;

namespace Zalmera {
public class OnClickChangeSprite : MonoBehaviour {

	public SpriteRenderer srToChange;
	public Sprite newSprite;

	PickController pc;
	bool clicked;
	Sprite oldSprite;

	// Use this for initialization
	void Start () {
		pc = GetComponent<PickController>();
		// The original sprite is captured only once, here, and every second click restores it.
		oldSprite = srToChange.sprite;
		pc.OnMouseDown += HandleMouseDown;
	}

	void HandleMouseDown() {
		if (!clicked) {
			srToChange.sprite = newSprite;
			clicked = true;
		} else {
			srToChange.sprite = oldSprite;
			clicked = false;
		}
	}
}

}
