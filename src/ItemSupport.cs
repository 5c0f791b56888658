using UnityEngine;

namespace Zalmera
{
	/// <summary>
	/// A hanger segment from start to end whose sorting order runs from start_order to end_order.
	/// It registers itself in the shared list on Awake.
	/// </summary>
	public class ItemSupport : MonoBehaviour 
	{
		public Transform start;
		public int start_order;

		public Transform end;
		public int end_order;

		public bool FlipOnSnap;

		void Awake()
		{
			//Add to collection
			SnapToSupport.supports.Add (this);
		}

		void OnDrawGizmos()
		{
			if (start == null || end == null)
				return;

			Gizmos.color = Color.blue;
			Gizmos.DrawLine (start.position, end.position);

			var lable = new GUIStyle ();
			lable.normal.textColor = Color.blue;
		}
	}
}
