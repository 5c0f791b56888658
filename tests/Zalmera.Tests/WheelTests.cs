/*
 * Garage tire-repair scenarios built on one shared setup. Garage() fills the fields with a lifter
 * and its socket, a car parked on it, a tire gun that only looks at the screw layer, and a pump
 * with a hose, so each test calls it first. UseGunOn drags the gun onto a screw and back, which
 * loosens or tightens that screw. The three tests cover the full flat-tire repair, pumping a
 * tilted car level and resetting tires, and the rules for the gun and the loose screw's blinking
 * sign.
 */
using UnityEngine;
using Xunit;

namespace Zalmera.Tests
{
	public class WheelTests : SceneTest
	{
		/// <summary>
		/// Set by Garage(); xUnit creates a fresh instance for each test, so nothing carries over
		/// between tests.
		/// </summary>
		CarParts p;
		ToggleAnimation lifter;
		Container socket;
		TireGun gun;
		PumpMachine pump;
		Animator pumpAnim;

		void Garage()
		{
			Managers(Clip("pump"), Clip("tire bottom"));
			CarManagerWithSlots();
			Rooms(Scene.Type.Garage, Scene.Type.Road);
			Floor(-4);
			// Lifter also hands back the socket container, and the car is placed at the same
			// point, (0,-1,0), that is passed to the lifter.
			lifter = Lifter(new Vector3(-6, -3, 0), new Vector3(0, -1, 0), out socket);
			p = Car("Car", new Vector3(0, -1, 0), Road());

			var gunPc = Item("TireGun", new Vector3(4, 2, 0));
			gun = gunPc.gameObject.AddComponent<TireGun>();
			// The mask holds only the ScrewLayer bit.
			gun.layerMask = 1 << ScrewLayer;
			gun.carSocket = socket.transform;

			var pumpPc = Item("Pump", new Vector3(6, 2, 0));
			// The animator has Start and Default states; the first test checks that Start is
			// entered once the hose is dragged onto a tire.
			pumpAnim = Anim(pumpPc.gameObject, "Start", 1, "Default", 1);
			pump = pumpPc.gameObject.AddComponent<PumpMachine>();
			pump.pumpSound = Clip("pump");
			pump.hose = Obj("Hose", new Vector3(6, 2, 0), pumpPc.transform).transform;

			Wake(lifter); Wake(p.car); Wake(gunPc); Wake(pumpPc);
			// The car is parked after the objects are woken and before the first step.
			ParkInGarage(p, socket, lifter);
			Host.Step();
		}

		// Holds the tire gun on the screw for 1.2 s, then puts it back.
		void UseGunOn(RimScrew screw)
		{
			Press(gun.transform.position);
			DragTo(screw.transform.position);
			Host.Seconds(1.2f);
			// The gun is dragged back to its own starting point before it is let go.
			DragTo(new Vector3(4, 2, 0));
			Release();
		}

		[Fact]
		public void FlatTireIsUnscrewedTakenOffPumpedAndPutBack()
		{
			Garage();
			var tire = p.leftTire;
			var screw = tire.GetComponentInChildren<RimScrew>();
			tire.BecameFlat();
			p.flatWheels.gameObject.SetActive(true);   // as the nails leave the car
			var scanner = Scanner(new Vector3(-4, 3, 0), p.scannerSocket);
			tire.carScanner = scanner;
			tire.screen = Look(Obj("Screen", new Vector3(0, 10, 0)), "screen");
			tire.checkedScreen = MakeSprite("checked");
			Wake(scanner); Wake(tire.screen);
			Host.Step();
			// Dropping the scanner on the car's scanner socket must list the flat-wheels defect.
			DragAndDrop(scanner.transform.position, p.scannerSocket.transform.position);
			Assert.Contains(p.flatWheels, scanner.defects);
			// The slot's position is saved now because the tire leaves the slot and is later
			// dropped back here.
			Vector3 slotPos = p.leftTireSlot.transform.position;

			// Opening the lifter comes first; the third test shows the gun has no effect while it
			// is closed.
			Tap(lifter.transform.position);
			Assert.False(lifter.closed);
			UseGunOn(screw);
			Assert.True(screw.unScrewed);

			// Dropped away from the car, after 1 s the tire has no parent and reports that it is
			// on the ground.
			DragAndDrop(tire.transform.position, new Vector3(4, -2, 0));
			Host.Seconds(1);
			Assert.Null(tire.transform.parent);
			Assert.True(tire.onGround);

			Press(pump.transform.position);
			DragTo(tire.transform.position);
			Assert.True(pumpAnim.GetCurrentAnimatorStateInfo(0).IsName("Start"));
			// Each pump event plus 0.7 s is expected to lower flatCounter by one: 3, 2, 1, then 0,
			// after which the tire is no longer flat.
			for (int stage = 3; stage >= 0; stage--)
			{
				pump.CallPumpThick();   // the pump animation's event
				Host.Seconds(0.7f);
				Assert.Equal(stage, tire.flatCounter);
			}
			Assert.False(tire.isFlat);
			Release();

			// Putting the tire back in its slot fixes the defect, removes it from the scanner's
			// list and shows the checked sprite on the screen.
			DragAndDrop(tire.transform.position, slotPos);
			Assert.Same(p.leftTireSlot.transform, tire.transform.parent);
			Assert.True(p.flatWheels.defectFixed);
			Assert.DoesNotContain(p.flatWheels, scanner.defects);
			Assert.Same(tire.checkedScreen, tire.screen.sprite);
			// A second pass of the gun tightens the screw; closing the lifter afterwards leaves
			// the tire unable to move.
			UseGunOn(screw);
			Assert.False(screw.unScrewed);
			Tap(lifter.transform.position);
			Assert.True(tire.GetComponent<PickController>().disableMove);
		}

		[Fact]
		public void TireOnATiltedCarIsPumpedLevelAndAResetTireIsRoundAgain()
		{
			Garage();
			var scanner = Scanner(new Vector3(-4, 3, 0), p.scannerSocket);
			// Both tires share one scanner.
			p.leftTire.carScanner = p.rightTire.carScanner = scanner;
			// Fuller stages have lower colliders, so each pumping step levels the car.
			for (int i = 0; i < 5; i++)
				p.rightTire.airStages[i].polyOffset = -0.74f - 0.1f * (4 - i);
			// The offsets above run from -1.14 for stage 0 to -0.74 for stage 4, 0.1 apart; the
			// right tire then goes flat with the car tilted -1.5 degrees.
			p.rightTire.BecameFlat();
			p.car.transform.localEulerAngles = new Vector3(0, 0, -1.5f);   // as a flat right tyre tilts it
			p.flatWheels.gameObject.SetActive(true);
			Wake(scanner);
			Host.Step();

			// Four pump events, 0.7 s apart, take the right tire's counter to 0.
			Press(pump.transform.position);
			DragTo(p.rightTire.transform.position);
			for (int i = 0; i < 4; i++)
			{
				pump.CallPumpThick();
				Host.Seconds(0.7f);
			}
			Release();
			Assert.Equal(0, p.rightTire.flatCounter);
			float tilt = p.car.transform.localEulerAngles.z;
			// localEulerAngles reports angles in [0, 360), so a level car can read just above 0 or
			// just below 360; for example, -0.005 degrees reads as 359.995.
			Assert.True(tilt < 0.01f || tilt > 359.99f, "tilt " + tilt);

			// A flat left tire is reset by ResetTires; half a second later its counter is 0 and
			// its PickController has isBall set.
			p.leftTire.BecameFlat();
			p.car.ResetTires();   // as the car is sent away
			Host.Seconds(0.5f);
			Assert.Equal(0, p.leftTire.flatCounter);
			Assert.True(p.leftTire.GetComponent<PickController>().isBall);
		}

		[Fact]
		public void TireGunWorksOnlyOnOpenLifterAndLooseScrewBlinksUntilTightened()
		{
			Garage();
			var screw = p.leftTire.GetComponentInChildren<RimScrew>();
			var sign = screw.GetComponentInChildren<SpriteRenderer>();

			// With the lifter still closed, the gun leaves the screw tight.
			UseGunOn(screw);
			Assert.False(screw.unScrewed);

			Tap(lifter.transform.position);
			UseGunOn(screw);
			Assert.True(screw.unScrewed);
			Assert.Same(screw.greenSprite, sign.sprite);
			var shown = new System.Collections.Generic.List<bool>();
			// Samples the sign every 0.5 s, four times; the expected list alternates, for example
			// true, false, true, false, whatever the first value is.
			for (int i = 0; i < 4; i++) { shown.Add(sign.enabled); Host.Seconds(0.5f); }
			Assert.Equal(new[] { shown[0], !shown[0], shown[0], !shown[0] }, shown);

			// Tightening replaces the green sprite, and 1.5 s later the sign is hidden.
			UseGunOn(screw);
			Assert.False(screw.unScrewed);
			Assert.NotSame(screw.greenSprite, sign.sprite);
			Host.Seconds(1.5f);
			Assert.False(sign.enabled);
		}
	}
}
