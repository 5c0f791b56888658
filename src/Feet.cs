using UnityEngine;

namespace Zalmera
{
	/// <summary>
	/// On the character's feet slot: where worn shoes go for each stance.
	/// </summary>
	public class Feet : MonoBehaviour
	{
		public Container container;
		/// <summary>
		/// Local x of the right heel when standing; the left shoe takes the negated x.
		/// </summary>
		public float standingRightHeelPointX;
		/// <summary>
		/// Local point of the right heel when sitting; the left shoe takes the negated x.
		/// </summary>
		public Vector2 sittingRightHeelPoint;
	}
}
