/*
 * Reports visibility changes: becoming visible fires true at once and cancels a pending report,
 * while becoming invisible fires false only after one second.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
public class Visibiliti : MonoBehaviour
{
	public Action<bool> OnVisibility;
	public bool isVisible;
	void Invisible()
	{
		if (OnVisibility != null)
			OnVisibility(false);
    }
	public void OnBecameVisible()
	{
		isVisible = true;
		CancelInvoke("Invisible");
		if (OnVisibility != null)
			OnVisibility(true);
	}

	public void OnBecameInvisible()
	{
		isVisible = false;
		Invoke("Invisible", 1);
	}
		
}
