/*
 * On click, sets the local position of the Navigator of every scene whose currentScene is Road to
 * navigatorPosition.
 */
using UnityEngine;

namespace Zalmera {

public class GoToPosition : MonoBehaviour {

	public Vector3 navigatorPosition;
	PickController pc;

	void Start() {
		pc = GetComponent<PickController>();
		pc.OnMouseDown += HandleMouseDown;
	}

	void HandleMouseDown() {
		foreach (var s in ScreenManager.Instance.Scenes) {
			if (s.currentScene == Scene.Type.Road) {
				s.Navigator.localPosition = navigatorPosition;
			} 
		}
	}
}

}
