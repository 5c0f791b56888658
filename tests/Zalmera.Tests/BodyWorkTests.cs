using UnityEngine;
using Xunit;

namespace Zalmera.Tests
{
	public class BodyWorkTests : SceneTest
	{
		[Fact]
		public void WaxCapClosesAndOpensTheSpongeHolder()
		{
			Managers();
			Floor();
			var tin = Obj("Wax tin", new Vector3(2, 0, 0));
			var capSlot = Slot("Cap slot", new Vector3(2, 1, 0), TagName.WaxCap, tin.transform);
			var holder = Slot("Sponge holder", new Vector3(4, 0, 0), TagName.WaxSponge, tin.transform);
			capSlot.gameObject.AddComponent<WaxCap>().spongeContainer = holder;
			var cap = Item("Wax cap", new Vector3(-2, 1, 0));
			cap.targetContainers.Add(capSlot);
			var sponge = Item("Sponge", new Vector3(-4, 0, 0));
			sponge.targetContainers.Add(holder);
			Wake(capSlot); Wake(holder); Wake(cap); Wake(sponge);
			Host.Step();

			DragAndDrop(cap.transform.position, capSlot.transform.position);
			DragAndDrop(sponge.transform.position, holder.transform.position);
			Assert.Same(capSlot.transform, cap.transform.parent);
			Assert.NotSame(holder.transform, sponge.transform.parent);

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
			Host.Seconds(1.9f);
			Assert.Equal(0, wall.transform.childCount);
			Host.Seconds(0.2f);
			Assert.Equal(1, wall.transform.childCount);
			var mark = wall.transform.GetChild(0);
			Assert.True(Vector2.Distance(Vector2.zero, mark.position) < 0.01f);
			Assert.True(spray.GetComponentInChildren<ParticleSystem>().isPlaying);
			Host.Seconds(1.1f);
			Assert.Equal(1f, mark.GetComponent<SpriteRenderer>().color.a);

			// Held on the same spot: no second mark; moved on: a second one, in front of the first.
			Host.Seconds(2);
			Assert.Equal(1, wall.transform.childCount);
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
