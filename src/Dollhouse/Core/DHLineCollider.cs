/*
 * Pairs a line's width and color with the edge collider on the same object.
 */
using UnityEngine;

namespace Dollhouse.Core {
	public class DHLineCollider : MonoBehaviour {
	
		private EdgeCollider2D _collider;
		public EdgeCollider2D Collider {
			get {
				// Fetched once on first access, then the cached reference is reused.
				if (_collider == null) {
					_collider = GetComponent<EdgeCollider2D>();
				}
				return _collider;
			}
		}

		public float width = 1f;
		public Color lineColor = new Color(0.12f, 0.70f, 0.125f, 1f);

	}

}
