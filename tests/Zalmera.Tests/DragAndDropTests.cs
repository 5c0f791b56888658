/*
 * Tests dragging pickable items between containers in scenes built with the SceneTest helpers.
 * Each test builds containers and items, wakes them and steps the host once, then simulates
 * presses, drags and releases. It then checks parenting, container and item events, kinematic
 * state, positions and sort orders. The cases cover acceptance by tag and by the container's
 * flags, the topmost pick among overlapping items, removal events, falling onto a floor, refusal
 * from inside a handler, and hangers snapping onto the nearest support.
 */
using UnityEngine;
using Xunit;

namespace Zalmera.Tests
{
	public class DragAndDropTests : SceneTest
	{
		[Fact]
		public void ItemDraggedOntoMatchingSlotIsParentedThere()
		{
			Managers();
			var slot = Slot("Tire slot", new Vector3(3, 0, 0), TagName.TireSlot);
			var tire = Item("Tire", new Vector3(-3, 0, 0));
			// The slot is the tire's listed target, so the drop should parent the tire to it and
			// raise both events recorded below.
			tire.targetContainers.Add(slot);
			PickController received = null;
			Container accepted = null;
			slot.OnReceivedObject += pc => received = pc;
			tire.OnWasAccepted += con => accepted = con;
			Wake(slot); Wake(tire);
			Host.Step();

			// The release point is 0.2 above the slot's centre, and the test still expects the
			// tire to be taken there.
			DragAndDrop(new Vector3(-3, 0, 0), new Vector3(3, 0.2f, 0));

			Assert.Same(slot.transform, tire.transform.parent);
			Assert.Same(tire, received);
			Assert.Same(slot, accepted);
		}

		/// <summary>
		/// Of the four slot states, only a full slot that accepts several objects still takes the
		/// tire.
		/// </summary>
		[Theory]
		[InlineData("other tag", false)]
		[InlineData("accepts nothing", false)]
		[InlineData("full", false)]
		[InlineData("full, accepts many", true)]
		public void ContainerTakesTheItemOnlyWhenItMatchesAndAccepts(string slotState, bool taken)
		{
			Managers();
			var slot = Slot("Tire slot", new Vector3(3, 0, 0), slotState == "other tag" ? TagName.CarSticker : TagName.TireSlot);
			slot.DoNotAcceptAnything = slotState == "accepts nothing";
			slot.AcceptMultipleObj = slotState == "full, accepts many";
			// Both "full" cases first put an old tire inside the slot.
			if (slotState.StartsWith("full"))
				Wake(Item("Old tire", new Vector3(3, 0, 0), slot.transform));
			// The tire lists only this slot, 20 units below the drop point, so the slot under the
			// drop can take it only through their shared TireSlot tag. The "other tag" case breaks
			// that match.
			var target = Slot("Tire slot (type)", new Vector3(0, -20, 0), TagName.TireSlot);
			var tire = Item("Tire", new Vector3(-3, 0, 0));
			tire.targetContainers.Add(target);
			int received = 0;
			slot.OnReceivedObject += pc => received++;
			Wake(slot); Wake(tire);
			Host.Step();

			DragAndDrop(new Vector3(-3, 0, 0), new Vector3(3, 0.2f, 0));
			// Ten more frames give a refused tire time to fall from the 0.2 release height.
			Host.Frames(10);

			Assert.Equal(taken, tire.transform.parent == slot.transform);
			Assert.Equal(taken ? 1 : 0, received);
			// A taken tire is held kinematic in its slot, while a refused one is left to physics.
			Assert.Equal(taken, tire.RigidbodyObj.isKinematic);
			if (!taken)
				Assert.True(tire.transform.position.y < 0.1f, "the refused tyre falls");
		}

		/// <summary>
		/// Each case gives the front item one advantage over the back item, and every case expects
		/// the front item to be picked.
		/// </summary>
		[Theory]
		[InlineData("sorting order", false)]
		[InlineData("sorting layer", false)]
		[InlineData("nearer z", true)]
		[InlineData("held inside the other", false)]
		public void PressPicksTheTopmostOfOverlappingItems(string frontBy, bool frontMadeFirst)
		{
			Managers();
			var at = new Vector3(0, 0, 0);
			PickController front = null, back = null;
			// Only "nearer z" creates the front item first, so its win cannot come from creation
			// order.
			if (frontMadeFirst)
				front = Item("Front", at);
			back = Item("Back", at);
			// In the "held inside the other" case, the front item sits in a hand slot that is a
			// child of the back item.
			Transform holder = frontBy == "held inside the other" ? Slot("Hand", at, TagName.CharHandR, back.transform).transform : null;
			if (!frontMadeFirst)
				front = Item("Front", at, holder);
			var frontLook = front.GetComponent<SpriteRenderer>();
			var backLook = back.GetComponent<SpriteRenderer>();
			switch (frontBy) {
			case "sorting order":
				frontLook.sortingOrder = 5;
				break;
			case "sorting layer":
				// The back item's sorting order of 10 is higher, so only the S_PICK sorting layer
				// can put the front item on top.
				frontLook.sortingLayerName = "S_PICK";
				backLook.sortingOrder = 10;
				break;
			case "nearer z":
				// z of -1 against the back item's 0.
				front.transform.position = new Vector3(0, 0, -1);
				break;
			}
			Wake(front); Wake(back);
			Host.Step();

			Press(at);
			DragTo(new Vector3(2, 1, 0));

			Assert.Same(front, InputManager.Instance.TopMost);
			// Only the picked item follows the drag to (2, 1), and the other stays at the origin.
			AssertAt(new Vector2(2, 1), front.transform.position);
			AssertAt(Vector2.zero, back.transform.position);
		}

		[Fact]
		public void TakingAnItemOutRaisesTheRemoveEvents()
		{
			Managers();
			var slot = Slot("Tire slot", new Vector3(3, 0, 0), TagName.TireSlot);
			// The tire starts inside the slot, so the drag that lifts it out is what raises the
			// remove events.
			var tire = Item("Tire", new Vector3(3, 0, 0), slot.transform);
			tire.targetContainers.Add(slot);
			PickController removed = null;
			Container removedFrom = null;
			slot.OnRemovedObject += pc => removed = pc;
			tire.OnWasRemoved += con => removedFrom = con;
			Wake(slot); Wake(tire);
			Host.Step();

			Press(new Vector3(3, 0, 0));
			// No release follows, so the remove events must already fire during the drag.
			DragTo(new Vector3(-2, 0, 0));

			Assert.Same(tire, removed);
			Assert.Same(slot, removedFrom);
			Assert.Null(tire.transform.parent);
			Assert.True(slot.IsEmpty);
			// x is compared to three decimal places.
			Assert.Equal(-2, tire.transform.position.x, 3);
		}

		[Fact]
		public void ReleasedOverNothingItFallsToTheFloorAndHitsGround()
		{
			Managers();
			// A floor at y = -4 for the released box to land on.
			var floor = Floor(-4);
			var box = Item("Box", new Vector3(-3, 0, 0));
			Collision2D hit = null;
			Collider2D ground = null;
			box.OnHitGround += c => hit = c;
			box.OnGround += c => ground = c;
			Wake(box);
			Host.Step();

			DragAndDrop(new Vector3(-3, 0, 0), new Vector3(2, 2, 0));
			// Just after release the box is under physics but has not yet touched anything.
			Assert.False(box.RigidbodyObj.isKinematic);
			Assert.Null(hit);
			// Two seconds of simulation let it fall from y = 2 down to the floor.
			Host.Seconds(2);

			Assert.Same(floor, hit.collider);
			Assert.Same(floor, ground);
			Assert.Null(box.transform.parent);
			// It falls straight down, keeping the release x of 2.
			Assert.Equal(2, box.transform.position.x, 2);
			// Its collider's bottom edge rests on the floor at -4, checked to one decimal place.
			Assert.Equal(-4, box.PolyColliderObj.bounds.min.y, 1);
		}

		[Fact]
		public void ContainerThatRefusesInItsHandlerDiscardsTheItem()
		{
			Managers();
			// A gas funnel slot with no ToggleAnimation (tank cover) above it turns the funnel away.
			var slot = Slot("Gas funnel slot", new Vector3(3, 0, 0), TagName.GasFunnel);
			var funnel = Item("Funnel", new Vector3(-3, 0, 0));
			funnel.targetContainers.Add(slot);
			var funnelScript = funnel.gameObject.AddComponent<Funnel>();
			int received = 0;
			PickController discarded = null;
			Container discardedBy = null;
			slot.OnReceivedObject += pc => received++;
			slot.OnDiscardObject += pc => discarded = pc;
			funnel.OnWasDiscarded += con => discardedBy = con;
			Wake(slot); Wake(funnel);
			Host.Step();

			DragAndDrop(new Vector3(-3, 0, 0), new Vector3(3, 0, 0));

			// The slot first receives the funnel and then gives it back from its own handler, so
			// both the receive count and the discard events are set.
			Assert.Equal(1, received);
			Assert.Same(funnel, discarded);
			Assert.Same(slot, discardedBy);
			Assert.Null(funnel.transform.parent);
			Assert.False(funnel.RigidbodyObj.isKinematic);
			// The Funnel component does not count as being on the car after the refusal.
			Assert.False(funnelScript.onCar);
		}

		/// <summary>
		/// The first release lands near rail B, and the second, at (0, -1), is near neither rail.
		/// </summary>
		[Theory]
		[InlineData(3.1f, 2.8f, "Rail B")]
		[InlineData(0f, -1f, null)]
		public void HangerReleasedNearASupportHangsOnItsNearestPoint(float x, float y, string rail)
		{
			Managers();
			// Rail A runs from x -4 to -1 at y = 3 with orders 10 to 20. Rail B runs from x 1 to 5
			// with orders 10 to 30 and flips what snaps to it.
			var railA = Support("Rail A", new Vector3(-4, 3, 0), new Vector3(-1, 3, 0), 10, 20, false);
			var railB = Support("Rail B", new Vector3(1, 3, 0), new Vector3(5, 3, 0), 10, 30, true);
			var hanger = Hanger("Shirt", new Vector3(-3, -2, 0));
			Host.Step();

			DragAndDrop(new Vector3(-3, -2, 0), new Vector3(x, y, 0));

			var snap = hanger.GetComponent<SnapToSupport>();
			if (rail == null) {
				Assert.Null(hanger.transform.parent);
				Assert.False(snap.IsSnapped);
				Assert.False(hanger.RigidbodyObj.isKinematic);
				// An unsnapped hanger keeps its scale of one.
				Assert.Equal(Vector3.one, hanger.transform.localScale);
				return;
			}
			Assert.Same(railB.transform, hanger.transform.parent);
			Assert.True(snap.IsSnapped);
			Assert.True(hanger.RigidbodyObj.isKinematic);
			// The release x of 3.1 is kept, and y moves from 2.8 onto the rail at 3.
			AssertAt(new Vector2(3.1f, 3), hanger.transform.position);
			// Rail B's FlipOnSnap mirrors the hanger along x.
			Assert.Equal(new Vector3(-1, 1, 1), hanger.transform.localScale);
			// 2.1 of the rail's 4 units: order 10 + 20 * 0.525, truncated.
			Assert.All(hanger.GetComponentsInChildren<SpriteRenderer>(true), sr => Assert.Equal(20, sr.sortingOrder));
			// Snapping turns on the hanged pose.
			Assert.True(hanger.GetComponent<ClothSetup>().hanged.activeSelf);
			Assert.NotSame(railA.transform, hanger.transform.parent);
		}

		static void AssertAt(Vector2 expected, Vector3 actual)
		{
			// The Vector3 converts to a Vector2 by dropping z, so only x and y are compared,
			// within 0.001.
			Assert.True(Vector2.Distance(expected, actual) < 0.001f, "expected " + expected + ", was " + actual);
		}

		static ItemSupport Support(string name, Vector3 start, Vector3 end, int startOrder, int endOrder, bool flip)
		{
			// The support object sits at start, with start and end children whose positions bound
			// the rail. start_order and end_order are the sort orders at its two ends.
			var go = Obj(name, start);
			var support = go.AddComponent<ItemSupport>();
			support.start = Obj("start", start, go.transform).transform;
			support.end = Obj("end", end, go.transform).transform;
			support.start_order = startOrder;
			support.end_order = endOrder;
			support.FlipOnSnap = flip;
			Wake(support.start.gameObject); Wake(support.end.gameObject);
			return support;
		}

		/// <summary>An outfit on a clothes hanger: its poses as children, the hanger look among them.</summary>
		PickController Hanger(string name, Vector3 position)
		{
			var pc = Item(name, position);
			var setup = pc.gameObject.AddComponent<ClothSetup>();
			setup.standing = Obj("standing", position, pc.transform);
			setup.sitting = Obj("sitting", position, pc.transform);
			setup.sleeping = Obj("sleeping", position, pc.transform);
			setup.folded = Obj("folded", position, pc.transform);
			setup.hanged = Obj("hanged", position, pc.transform);
			// Only the folded and hanged poses get a sprite, and folded starts as the active pose.
			Look(setup.folded, name + " folded");
			Look(setup.hanged, name + " hanged");
			setup.folded.SetActive(true);
			// SnapToSupport is what attaches the hanger to a nearby ItemSupport on release.
			pc.gameObject.AddComponent<SnapToSupport>();
			Wake(pc);
			return pc;
		}
	}
}
