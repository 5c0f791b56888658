/*
 * Drives body-work tools through simulated mouse input in scenes built by SceneTest, then checks
 * the result. A sponge rubbed over a scratch fades its mark and fixes the defect, and a spray
 * tints the car body only while held over it. A wax cap in its slot keeps the sponge out of the
 * holder until the cap is taken away, and a spray held over a wall leaves one graffiti mark per
 * spot. Each test calls Managers first, wakes what it built, and steps one frame before any input.
 */
using UnityEngine;
using Xunit;

namespace Zalmera.Tests
{
	public class BodyWorkTests : SceneTest
	{
		[Fact]
		public void SpongeRubbedOverTheScratchPolishesItAway()
		{
			Managers();
			var p = GarageCar(Vector3.zero, c => c.scratchDefect);
			// Under the car's body a hit would name the car (RaycastHit2D.transform): the scratch has a body of its own.
			p.scratch.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
			var sponge = Item("Sponge", new Vector3(-4, 2, 0), null, 25).gameObject.AddComponent<WaxSponge>();
			sponge.carSocket = p.car.transform.parent;
			// A mask with only the scratch's layer bit set; layer 8, for example, gives 256.
			sponge.layerMask = 1 << p.scratch.gameObject.layer;
			sponge.inHandSprite = MakeSprite("sponge in hand");
			sponge.sound = Clip("rub");
			sponge.screen = Look(Obj("Screen", new Vector3(0, 10, 0)), "screen");
			sponge.checkedScreen = MakeSprite("checked");
			Wake(sponge); Wake(sponge.screen);
			Host.Step();
			var mark = p.scratchDefect.GetComponent<SpriteRenderer>();
			Vector3 scratch = p.scratch.transform.position;

			// Pressing on the sponge and dragging brings it onto the scratch; arriving alone does
			// not remove the mark.
			Press(sponge.transform.position);
			DragTo(scratch);
			Assert.True(mark.enabled);
			float alpha = 1;
			for (int i = 0; i < 6; i++)
			{
				// Six strokes alternate between +(0.2, 0.1) and -(0.2, 0.1) around the scratch,
				// each over 6 frames. At 0.05 a frame a stroke can fade at most 0.30, so 0.31
				// leaves room for float rounding.
				DragTo(scratch + new Vector3(0.2f, 0.1f, 0) * (i % 2 == 0 ? 1 : -1), 6);
				// One fade at a time: the mark loses at most 0.05 a frame.
				Assert.True(alpha - mark.color.a < 0.31f);
				alpha = mark.color.a;
			}
			Release();

			Assert.True(p.scratchDefect.defectFixed);
			Assert.False(mark.enabled);
			Assert.Same(sponge.checkedScreen, sponge.screen.sprite);
		}

		[Fact]
		public void SprayPaintsTheCarItIsHeldOverAndStopsOffIt()
		{
			Managers();
			var p = GarageCar(Vector3.zero);
			var spray = Spray(new Vector3(-5, 2, 0), 2, Color.blue, null);
			Wake(spray);
			Host.Step();
			var body = p.car.spritesToPaint[0];
			// Passing true also searches inactive children, so an effect on an inactive child is
			// found too.
			var effect = spray.GetComponentInChildren<ParticleSystem>(true);

			Press(spray.transform.position);
			// A point on the car, which stands at the origin; after one second there the body is
			// close to pure blue (r at most 0.1, b at least 0.9).
			DragTo(new Vector3(-0.5f, 0.4f, 0));
			Host.Seconds(1);
			Assert.True(effect.isPlaying);
			Assert.InRange(body.color.r, 0f, 0.1f);
			Assert.InRange(body.color.b, 0.9f, 1f);

			// Dragged back to where it started, off the car; spraying stops and the spray's local
			// rotation returns to zero.
			DragTo(new Vector3(-5, 2, 0));
			Assert.False(effect.isPlaying);
			Assert.Equal(Vector3.zero, spray.transform.localEulerAngles);
			Release();
			// The paint stays after release.
			Assert.InRange(body.color.b, 0.9f, 1f);
		}

		[Fact]
		public void WaxCapClosesAndOpensTheSpongeHolder()
		{
			Managers();
			Floor();
			var tin = Obj("Wax tin", new Vector3(2, 0, 0));
			var capSlot = Slot("Cap slot", new Vector3(2, 1, 0), TagName.WaxCap, tin.transform);
			var holder = Slot("Sponge holder", new Vector3(4, 0, 0), TagName.WaxSponge, tin.transform);
			// WaxCap sits on the cap slot and points at the holder it opens and closes.
			capSlot.gameObject.AddComponent<WaxCap>().spongeContainer = holder;
			var cap = Item("Wax cap", new Vector3(-2, 1, 0));
			cap.targetContainers.Add(capSlot);
			var sponge = Item("Sponge", new Vector3(-4, 0, 0));
			sponge.targetContainers.Add(holder);
			Wake(capSlot); Wake(holder); Wake(cap); Wake(sponge);
			Host.Step();

			// With the cap in its slot, the sponge's drop into the holder is refused, so the
			// sponge ends under some other parent.
			DragAndDrop(cap.transform.position, capSlot.transform.position);
			DragAndDrop(sponge.transform.position, holder.transform.position);
			Assert.Same(capSlot.transform, cap.transform.parent);
			Assert.NotSame(holder.transform, sponge.transform.parent);

			// Two seconds pass before the cap is dragged back to its start, out of the slot; after
			// that the sponge's drop takes.
			Host.Seconds(2);
			DragAndDrop(cap.transform.position, new Vector3(-2, 1, 0));
			DragAndDrop(sponge.transform.position, holder.transform.position);
			Assert.Same(holder.transform, sponge.transform.parent);
		}

		[Fact]
		public void SprayHeldOverAWallLeavesFadingGraffitiOncePerSpot()
		{
			Managers();
			var wall = GraffitiWall(new Vector3(0, 0, 0), new Vector2(8, 4));
			var prefab = Obj("Graffiti", new Vector3(40, 40, 0));
			Look(prefab, "tag");
			prefab.AddComponent<GraffitiObject>();
			var spray = Spray(new Vector3(-6, 0, 0), 0, Color.red, prefab);
			Wake(wall); Wake(prefab); Wake(spray);
			Host.Step();

			Press(new Vector3(-6, 0, 0));
			DragTo(new Vector3(1, 0, 0));
			// The first mark appears between 1.9 and 2.1 seconds of holding the spray over the
			// wall at (1, 0).
			Host.Seconds(1.9f);
			Assert.Equal(0, wall.transform.childCount);
			Host.Seconds(0.2f);
			Assert.Equal(1, wall.transform.childCount);
			var mark = wall.transform.GetChild(0);
			// mark.position converts to Vector2, dropping z, so only x and y must lie within 0.01
			// of the origin.
			Assert.True(Vector2.Distance(Vector2.zero, mark.position) < 0.01f);
			Assert.True(spray.GetComponentInChildren<ParticleSystem>().isPlaying);
			// About 3.2 seconds after the drag the fade-in is over: alpha is exactly 1, not just
			// close to it.
			Host.Seconds(1.1f);
			Assert.Equal(1f, mark.GetComponent<SpriteRenderer>().color.a);

			// Held on the same spot: no second mark; moved on: a second one, in front of the first.
			Host.Seconds(2);
			Assert.Equal(1, wall.transform.childCount);
			// Moved to (2, 1), about 2.1 seconds bring a second mark, added as child 1 after the
			// first.
			DragTo(new Vector3(2, 1, 0));
			Host.Seconds(2.1f);
			Assert.Equal(2, wall.transform.childCount);
			Assert.True(wall.transform.GetChild(1).position.z < mark.position.z);

			// Off the wall the spraying stops and no mark comes.
			DragTo(new Vector3(-6, 0, 0));
			Host.Seconds(2.1f);
			Assert.Equal(2, wall.transform.childCount);
			Assert.False(spray.GetComponentInChildren<ParticleSystem>(true).isPlaying);
			Release();
		}
	}
}
