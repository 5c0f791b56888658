/*
 * Extension that fills a reference with a component found on the object itself, on its parents or
 * on its children, returning false, with a logged warning when the object exists, if none is
 * found.
 */
using UnityEngine;

public static class Help {
	public enum Fill
	{
		Default,
		Parent,
		Child
	}

	public static bool FillComponent<T>(this GameObject ob, ref T obj, Fill fill=Fill.Default)
	{
		if (ob == null)
			return false;
		switch (fill) {
		case Fill.Default:
			obj = ob.GetComponent<T>();
			break;
			case Fill.Parent:
			obj = ob.GetComponentInParent<T>();
			break;
			case Fill.Child:
			obj = ob.GetComponentInChildren<T>();
			break;
		}
		if (obj == null)
		{
			Debug.LogWarning("Make shure " + typeof(T).Name + " is attached to "+ob.name+"!");
			return false;
		}
		return true;
	}
}
