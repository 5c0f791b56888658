/*
 * One end-to-end scenario: a car driven over nails gets a flat right tire, the tow truck caller's
 * green light starts blinking, and a tap on the caller has the truck tow the car into the garage.
 * The setup builds the managers, car slots, rooms, road, garage slot and car, then the nails, the
 * truck with its crane and switch, and the caller. Only after all of these are woken does the
 * first step run. The final checks cover the car's new parent, the open shutter, the restored pick
 * layer and the truck back at its start.
 */
using UnityEngine;
using Xunit;

namespace Zalmera.Tests
{
	public class TowTruckTests : SceneTest
	{
		[Fact]
		public void FlatTireMakesCallerBlinkAndTapTowsCarIntoGarage()
		{
			Managers(Clip("burst"));
			CarManagerWithSlots();
			Rooms(Scene.Type.Road, Scene.Type.Garage);
			var road = Road();
			var slotDoor = Toggle("GarageSlotDoor", new Vector3(14, 7, 0));
			var garageSocket = Slot("GarageCarSocket", new Vector3(100, -1, 0), TagName.CarSlot);
			var garageSlot = CarSlotOnRoad("GarageSlot", new Vector3(6, 4, 0), Scene.Type.Garage, slotDoor, road, garageSocket);
			var p = Car("Car", new Vector3(-4, -2.5f, 0), road, road.transform.parent);

			// The nails are a trigger collider on L_OBSTACLE with a Burst particle child and
			// MakeFlatTiers holding the burst sound.
			var nails = Obj("Nails", new Vector3(-0.5f, -4.2f, 0));
			nails.layer = LayerMask.NameToLayer("L_OBSTACLE");
			nails.AddComponent<BoxCollider2D>().isTrigger = true;
			Obj("Burst", nails.transform.position, nails.transform).AddComponent<ParticleSystem>().gameObject.SetActive(true);
			nails.AddComponent<MakeFlatTiers>().sound = Clip("burst");

			var truckPc = Item("TowTruck", new Vector3(40, -2.5f, 0));
			truckPc.disableMove = true;
			var truck = truckPc.gameObject.AddComponent<TowTruck>();
			truck.road = road;
			truck.cranePos = Obj("Crane", new Vector3(37.5f, -2.5f, 0), truckPc.transform).transform;
			truck.craneSr = Look(truck.cranePos.gameObject, "crane down", 3);
			truck.craneUpSprite = MakeSprite("crane up");
			truck.cranePos.gameObject.SetActive(true);
			truck.Switch = Item("Switch", new Vector3(41, -2, 0), truckPc.transform, 4);
			truck.Switch.gameObject.SetActive(true);
			truck.switchOnSprite = MakeSprite("switch on");
			var shutter = Toggle("GarageShutter", new Vector3(10, 7, 0));
			truck.garagePlace = Obj("GaragePlace", new Vector3(10.5f, 1.75f, 0), shutter.transform).transform;
			// The truck delivers the car into the Container on the garage slot's first child.
			truck.garageContainer = garageSlot.transform.GetChild(0).GetComponent<Container>();
			truck.fixedCarPos = Obj("FixedCarPos", new Vector3(12, -2.5f, 0)).transform;
			truck.menuButtons = Obj("MenuButtons");
			truck.backButton = Obj("BackButton");

			var callerPc = Item("TowTruckCaller", new Vector3(-6, 3, 0));
			callerPc.disableMove = true;
			var caller = callerPc.gameObject.AddComponent<TowTruckCaller>();
			caller.towTruck = truck;
			caller.greenLightButton = Look(Obj("GreenLight", new Vector3(-6, 3, 0), callerPc.transform), "green light", 1);
			caller.greenLightButton.enabled = false;
			// The car keeps a reference back to the caller.
			p.car.towTruckCaller = caller;
			Wake(nails); Wake(truck.garagePlace.gameObject); Wake(truckPc); Wake(callerPc);
			Wake(slotDoor); Wake(garageSocket); Wake(garageSlot); Wake(p.car); Wake(truck.menuButtons); Wake(truck.backButton);
			Host.Step();

			// Drives the car from x -4 to x 0, across the nails at x -0.5.
			DriveCar(p.car, new Vector3(0, -2.5f, 0), 30, 30);
			Assert.True(p.rightTire.isFlat);
			Assert.True(p.flatWheels.gameObject.activeSelf);
			// Unity's overloaded equality makes a destroyed object compare equal to null, so this
			// checks that the nails were removed.
			Assert.True(nails == null);
			int flips = 0;
			// Steps frame by frame and counts each change of the light's enabled flag, stopping at
			// three changes or 10 s of game time; for example, off, on, off, on gives three flips.
			for (bool was = caller.greenLightButton.enabled; flips < 3 && Time.time < 10; Host.Step())
			{
				if (caller.greenLightButton.enabled != was) flips++;
				was = caller.greenLightButton.enabled;
			}
			Assert.Equal(3, flips);

			// Eight seconds after the tap, the tow must be finished and everything the truck
			// changed must be back in place.
			Tap(callerPc.transform.position);
			Host.Seconds(8);
			Assert.False(caller.pressed);
			Assert.Same(truck.garageContainer.transform, p.car.transform.parent);
			Assert.False(shutter.closed);
			// pickLayer is cast to int so it can be compared with the bit mask GetMask returns.
			Assert.Equal(LayerMask.GetMask("L_PICK"), (int)InputManager.Instance.pickLayer);
			Assert.Equal(new Vector3(40, -2.5f, 0), truck.transform.position);
		}
	}
}
