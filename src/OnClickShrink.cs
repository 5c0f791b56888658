/*
 * Each click shrinks the parent object by 0.2 on every axis and destroys it once its x scale is at
 * or below 0.3. Starting from scale 1, four clicks bring it to 0.2, and the fifth destroys it.
 */
using UnityEngine;

namespace Zalmera
{
	public class OnClickShrink : MonoBehaviour 
	{
		PickController pc;

		void Start()
		{
			pc = GetComponent<PickController> ();
			pc.OnMouseDown += HandleMouseDown;
		}

		void HandleMouseDown()
		{
			if(transform.parent.localScale.x <= 0.3f)
			{
				Destroy(transform.parent.gameObject);
				return;
			}
			transform.parent.localScale -= new Vector3(0.2f,0.2f,0.2f);
		}
	}
}
