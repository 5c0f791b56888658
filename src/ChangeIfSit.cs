/*
 * While its Container holds a character, it swaps a stand sprite and runs a particle system and an
 * optional looping motor sound. On receiving a character it stores it and subscribes to its
 * mouse-down. Either a removal or that click restores the standing sprite, stops the effects and
 * unsubscribes.
 */
using UnityEngine;

namespace Zalmera {
public class ChangeIfSit : MonoBehaviour
{
	public SpriteRenderer standSr;
	public Sprite notStanding;
	public ParticleSystem ps;

	public AudioClip motorSound;
	AudioController ac;

	Container con;
	Sprite standing;
	PickController character;

	void Start() {
		if (motorSound != null) {
			// ac is created only when motorSound is set, which is why every use of ac checks
			// motorSound first.
			ac = SoundManager.Instance.Init(SoundManager.SoundType.Effect, motorSound ? motorSound.name : "no sound", parent: transform.parent, loop: true);
		}

		con = GetComponent<Container>();
		con.OnReceivedObject += HandleReceivedObject;
		con.OnRemovedObject += HandleRemovedObject;
	 
		standing = standSr.sprite;
	}

	void HandleReceivedObject(PickController pc) {
		standSr.sprite = notStanding;
		character = pc;
		character.OnMouseDown += CharHandleMouseDown;
		ps.Play();

		if (motorSound != null) {
			ac.Play();
		}
	}

	void HandleRemovedObject(PickController pc) {
		standSr.sprite = standing;
		ps.Stop();
		if (motorSound != null) {
			ac.Stop();
		}
		if (character != null) {
			character.OnMouseDown -= CharHandleMouseDown;
			character = null;
		}
	}

	void CharHandleMouseDown() {
		standSr.sprite = standing;
		ps.Stop();
		if (motorSound != null) {
			ac.Stop();
		}
		if (character != null) {
			character.OnMouseDown -= CharHandleMouseDown;
			character = null;
		}
	}
}

}
