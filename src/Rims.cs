/*
 * Fills tierSr from the first child's renderer and rimSr from its own, replacing any values set in
 * the Inspector.
 */
using UnityEngine;

namespace Zalmera {
public class Rims : MonoBehaviour
{
	public SpriteRenderer tierSr;
	public SpriteRenderer rimSr;

	void Start () {
		tierSr = transform.GetChild(0).GetComponent<SpriteRenderer>();
		rimSr = GetComponent<SpriteRenderer>();
	}
}

}
