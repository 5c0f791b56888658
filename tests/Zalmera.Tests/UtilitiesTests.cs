/*
 * Checks three helpers: the order in which Utilities.GetChildsComponents returns components,
 * IsInRange's treatment of its bounds, and Movement's fractional moves, restart and rotation.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Zalmera;

namespace Zalmera.Tests
{
	public class UtilitiesTests : SceneTest
	{
		[Fact]
		public void HelpersGiveTheDocumentedValues()
		{
			// Descendants come ahead of their parent; the root itself is not searched.
			var root = Obj("Root");
			root.AddComponent<BoxCollider2D>();
			var a = Obj("A", Vector3.zero, root.transform).AddComponent<BoxCollider2D>();
			var a1 = Obj("A1", Vector3.zero, a.transform).AddComponent<BoxCollider2D>();
			Obj("B", Vector3.zero, root.transform);
			// B1 sits under B, the root's second child, which has no collider of its own; the
			// expected order A1, A, B1 puts each child ahead of its parent and skips B and the
			// root.
			var b1 = Obj("B1", Vector3.zero, root.transform.GetChild(1)).AddComponent<BoxCollider2D>();
			Assert.Equal(new[] { a1, a, b1 }, Utilities.GetChildsComponents<BoxCollider2D>(root.transform));

			// Both bounds are excluded: 0 and 10 give false, while 5 gives true.
			Assert.True(Utilities.IsInRange(5, 0, 10));
			Assert.False(Utilities.IsInRange(0, 0, 10));
			Assert.False(Utilities.IsInRange(10, 0, 10));

			var mover = Obj("Mover", new Vector3(1, 2, 0));
			// Moves by an offset of (4,0,0) from (1,2,0): Move(0.5) gives 1 + 0.5 × 4 = 3, and
			// Move(2) stops at 5, so fractions above 1 are held at the full offset.
			var movement = new Movement(new Vector3(4, 0, 0), mover);
			movement.Move(0.5f);
			Assert.Equal(new Vector3(3, 2, 0), mover.transform.position);
			movement.Move(2);
			Assert.Equal(new Vector3(5, 2, 0), mover.transform.position);
			// Set up again from where it stands now.
			movement.Start(new Vector3(0, -2, 0));
			// After Start, Move(0) leaves the mover at (5,2,0) and Move(1) adds the full (0,-2,0),
			// giving (5,0,0).
			movement.Move(0);
			Assert.Equal(new Vector3(5, 2, 0), mover.transform.position);
			movement.Move(1);
			Assert.Equal(new Vector3(5, 0, 0), mover.transform.position);
			// The rotations add up: 30 + 15 = 45 degrees on z, compared to three decimal places.
			movement.Rotate(30);
			movement.Rotate(15);
			Assert.Equal(45f, mover.transform.eulerAngles.z, 3);
		}
	}
}
