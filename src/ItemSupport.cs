/*
 * A hang segment from start to end that registers itself in SnapToSupport.supports on Awake, with
 * a sorting order for each end and a flip flag used when items snap to it.
 */
using UnityEngine;

namespace Zalmera
{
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

		/// <summary>
		/// Projects the point onto the segment in x and y, clamping t to 0..1, e.g. start (0,0),
		/// end (2,0) and point (1,1) give t 0.5, closest (1,0) and distance 1. A zero-length
		/// segment returns start.
		/// </summary>
		public float FindDistanceToSegment(Vector3 point, ref Vector3 closestPoint)
		{
			Vector3 segment = end.position - start.position;
			float lengthSqr = segment.x * segment.x + segment.y * segment.y;
			float t = lengthSqr == 0 ? 0 : Mathf.Clamp01(((point.x - start.position.x) * segment.x + (point.y - start.position.y) * segment.y) / lengthSqr);
			closestPoint = start.position + segment * t;
			return Vector2.Distance(point, closestPoint);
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
