/*
 * Drives the garage fuel and oil tools with simulated mouse input. Each test calls Garage to park
 * a car and set p and socket, adds funnel and can tools, wakes them and runs one frame. It then
 * taps, drags and holds with the SceneTest helpers and checks the tank, funnel and defect state.
 * The gas hole must be tapped open before a funnel is accepted, and a funnel must stand in its
 * slot before a can held at PourSpot pours.
 */
using UnityEngine;
using Xunit;

namespace Zalmera.Tests
{
	public class FuelTests : SceneTest
	{
		CarParts p;
		Transform socket;

		/// <summary>The car in the garage; the pour spot is 2 right of and 1.5 above a funnel slot.</summary>
		void Garage(bool oil = false)
		{
			Managers();
			Floor();
			// The selector goes to GarageCar, which switches on the defect it returns; with null,
			// only the gas defect is there.
			p = GarageCar(Vector3.zero, oil ? c => c.oilDefect : null);
			// The cans get the car's parent as their car socket, the slot GarageCar parks the car
			// in.
			socket = p.car.transform.parent;
		}

		static Vector3 PourSpot(Container funnelSlot)
		{
			// For a slot at (1, 2) the spot is (3, 3.5), up and to the right of the funnel, where
			// a can is held to pour.
			return funnelSlot.transform.position + new Vector3(2, 1.5f, 0);
		}

		/// <summary>
		/// Presses on the tool and carries it over five frames, DragTo's default. It keeps the
		/// button down for the given seconds so pouring can run, then lets go.
		/// </summary>
		void Hold(Component tool, Vector3 at, float seconds)
		{
			Press(tool.transform.position);
			DragTo(at);
			Host.Seconds(seconds);
			Release();
		}

		[Fact]
		public void OpenTankTakesTheFunnelGasCanFillsItOilCanFixesTheOil()
		{
			Garage(oil: true);
			var gasFunnel = FunnelTool("Gas funnel", new Vector3(-4, 2, 0), p.gasFunnelSlot);
			var oilFunnel = FunnelTool("Oil funnel", new Vector3(-4, 3.5f, 0), p.oilFunnelSlot);
			var gasCan = GasCanTool(new Vector3(4, 3.5f, 0), socket);
			var oilCan = OilCanTool(new Vector3(4, 2, 0), socket);
			Wake(gasFunnel); Wake(oilFunnel); Wake(gasCan); Wake(oilCan);
			// One frame lets the woken tools run before any input arrives.
			Host.Step();

			// The funnel is only taken once the gas hole is open, so the tap comes first.
			Tap(p.gasHole.transform.position);
			Assert.True(p.gasHole.open);
			// Offset by FunnelBody because the funnel's collider sits above its pivot, the spout.
			DragAndDrop(gasFunnel.transform.position + FunnelBody, p.gasFunnelSlot.transform.position + FunnelBody);
			Assert.Same(p.gasFunnelSlot.transform, gasFunnel.transform.parent);
			Assert.True(gasFunnel.onCar);

			// Ten seconds of holding fills the tank, and the defect's sprite is then hidden.
			Hold(gasCan, PourSpot(p.gasFunnelSlot), 10);
			Assert.True(p.gasDefect.GetComponent<GasDefectController>().isFilled);
			Assert.True(p.gasDefect.gasIsFull);
			Assert.False(p.gasDefect.GetComponent<SpriteRenderer>().enabled);

			DragAndDrop(oilFunnel.transform.position + FunnelBody, p.oilFunnelSlot.transform.position + FunnelBody);
			// The oil needs only 1.5 s, after which the oil can shows its check sprite.
			Hold(oilCan, PourSpot(p.oilFunnelSlot), 1.5f);
			Assert.True(p.oilDefect.defectFixed);
			Assert.Same(oilCan.checkedScreen, oilCan.screen.sprite);
		}

		[Fact]
		public void ClosedTankRefusesTheFunnelAndClosingEjectsIt()
		{
			Garage();
			var funnel = FunnelTool("Gas funnel", new Vector3(-4, 2, 0), p.gasFunnelSlot);
			Wake(funnel);
			Host.Step();

			// With the hole closed the drop is refused and the funnel stays off the slot.
			DragAndDrop(funnel.transform.position + FunnelBody, p.gasFunnelSlot.transform.position + FunnelBody);
			Assert.NotSame(p.gasFunnelSlot.transform, funnel.transform.parent);
			Host.Seconds(1);

			Tap(p.gasHole.transform.position);
			DragAndDrop(funnel.transform.position + FunnelBody, p.gasFunnelSlot.transform.position + FunnelBody);
			Assert.Same(p.gasFunnelSlot.transform, funnel.transform.parent);
			Assert.True(funnel.onCar);

			// Closing the hole while the funnel stands in it sends the funnel off the car with no
			// parent.
			Tap(p.gasHole.transform.position);
			Assert.False(p.gasHole.open);
			Assert.Null(funnel.transform.parent);
			Assert.False(funnel.onCar);
			Assert.False(p.gasDefect.GetComponent<SpriteRenderer>().enabled);
			Host.Seconds(1);
			// Once the hole is closed again, the slot refuses the funnel as before.
			DragAndDrop(funnel.transform.position + FunnelBody, p.gasFunnelSlot.transform.position + FunnelBody);
			Assert.NotSame(p.gasFunnelSlot.transform, funnel.transform.parent);
		}

		[Fact]
		public void FullTankOnlyShowsTheCheckUntilItsWaitIsOverThenFillsAgain()
		{
			Garage();
			var funnel = FunnelTool("Gas funnel", new Vector3(-4, 2, 0), p.gasFunnelSlot);
			var can = GasCanTool(new Vector3(4, 3.5f, 0), socket);
			Wake(funnel); Wake(can);
			Host.Step();
			var gas = p.gasDefect.GetComponent<GasDefectController>();
			var pour = can.GetComponentInChildren<ParticleSystem>(true);
			Tap(p.gasHole.transform.position);
			DragAndDrop(funnel.transform.position + FunnelBody, p.gasFunnelSlot.transform.position + FunnelBody);
			Hold(can, PourSpot(p.gasFunnelSlot), 10);
			Assert.True(gas.isFilled);
			Host.Seconds(3.5f);

			// Full: held over the funnel the can shows the check (for 3 s) and does not pour.
			Press(can.transform.position);
			DragTo(PourSpot(p.gasFunnelSlot));
			Assert.Same(can.checkedScreen, can.screen.sprite);
			Assert.False(pour.isPlaying);
			Release();

			// After this long wait the full state has run out and the same hold pours again.
			Host.Seconds(300, 1);
			Assert.False(gas.isFilled);
			Assert.False(p.gasDefect.gasIsFull);
			Press(can.transform.position);
			DragTo(PourSpot(p.gasFunnelSlot));
			Assert.True(pour.isPlaying);
			Host.Seconds(10);
			Release();
			Assert.True(gas.isFilled);
		}
	}
}
