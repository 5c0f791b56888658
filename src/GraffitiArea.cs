using UnityEngine;

namespace Zalmera {
public class GraffitiArea : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
}

}
