/*
 * Sets each object this container receives to 0.7 scale. The change waits until the end of the
 * frame in which the object arrives.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

namespace Zalmera
{
	public class ShrinkCharacter : MonoBehaviour 
	{
		Container con;
		PickController character;
		List<Transform> disabledTransforms = new List<Transform>();
		List<BoxCollider2D> disableBc2ds = new List<BoxCollider2D>();

		void Start () 
		{
			con = GetComponent<Container> ();
			con.OnReceivedObject += HandleReceivedObject;
		}

		void HandleReceivedObject (PickController pc)
		{
			StartCoroutine(Shrink(pc));
		}

		IEnumerator Shrink (PickController pc)
		{
			// Waiting to the end of the frame lets the scale set here take effect after anything
			// else that frame that changes it.
			yield return new WaitForEndOfFrame ();
			pc.transform.localScale = new Vector3 (0.7f, 0.7f, 0.7f);
		}
	}
}
