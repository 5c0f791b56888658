/*
 * Container that turns a received object 90 degrees about z and back to 0 when it is removed,
 * resetting the scale to one in both cases.
 */
using UnityEngine;


namespace Zalmera
{
	public class FlashLightCon : MonoBehaviour
	{
		Container con;

		void Start()
		{
			con = GetComponent<Container>();
			con.OnReceivedObject += HandleOnReceivedObject;
			con.OnRemovedObject += HandleOnRemovedObject;
		}

		void HandleOnReceivedObject (PickController pc)
		{
			pc.transform.localEulerAngles = new Vector3(0, 0, 90);
			pc.transform.localScale = Vector3.one;
		}

		void HandleOnRemovedObject (PickController pc)
		{
			pc.transform.localEulerAngles = new Vector3(0, 0, 0);
			pc.transform.localScale = Vector3.one;
		}

	}
}
