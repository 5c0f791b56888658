/*
 * Walks a water gun over a dirty wash car. The gun gets the wash socket, the mud layer masks and a
 * ray offset half a unit below its pivot. It is then dragged over each mud group in turn while the
 * spray and the group alpha are checked.
 */
using UnityEngine;
using Xunit;

namespace Zalmera.Tests
{
	public class MudTests : SceneTest
	{
		[Fact]
		public void WaterGunOverMudCleansTheCarGroupByGroupUntilItIsClean()
		{
			Managers();
			var socket = Slot("Wash socket", Vector3.zero, TagName.CarSlot);
			var car = WashCar(Vector3.zero, socket.transform, dirty: true);
			var gun = Item("Water gun", new Vector3(-6, 3, 0));
			var water = gun.gameObject.AddComponent<WaterGun>();
			water.carSocket = socket.transform;
			water.mudLayer = LayerMask.GetMask("L_MUD");
			water.mudAreaLayer = LayerMask.GetMask("L_MUDAREA");
			water.raycastOffset = new Vector3(0, -0.5f, 0);
			var spray = Particles(Obj("Spray", gun.transform.position, gun.transform));
			spray.gameObject.SetActive(true);
			Wake(car); Wake(gun);
			Host.Step();
			var dirt = car.dirtDefect.GetComponent<DirtController>();
			MudGroupController left = dirt.mudGroupControllers[0], right = dirt.mudGroupControllers[1];

			Press(gun.transform.position);
			DragTo(new Vector3(-1, 0.5f, 0));   // the nozzle over the left mud
			// Half a second over the mud leaves every left sprite near half alpha, so the fade is
			// steady rather than all at once.
			Host.Seconds(0.5f);
			Assert.All(left.GetComponentsInChildren<SpriteRenderer>(), sr => Assert.InRange(sr.color.a, 0.4f, 0.6f));   // a steady fade
			Host.Seconds(1);
			Assert.True(spray.isPlaying);
			Assert.True(left.isClean);
			Assert.All(left.GetComponentsInChildren<SpriteRenderer>(true), sr => Assert.Equal(0, sr.color.a));
			// Only the group under the nozzle is cleaned, and the dirt defect stays until both
			// groups are clean.
			Assert.False(right.isClean);
			Assert.True(car.dirtDefect.gameObject.activeSelf);

			DragTo(new Vector3(1, 0.5f, 0));
			Host.Seconds(1.5f);
			Release();

			Assert.True(right.isClean);
			Assert.False(car.dirtDefect.gameObject.activeSelf);   // the car is marked clean
			Assert.False(spray.isPlaying);
		}
	}
}
