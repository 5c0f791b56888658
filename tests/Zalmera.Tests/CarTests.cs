/*
 * Scene tests for the car's trip from the road into the garage and for fitting parts once it is
 * there. The first test calls a broken car with the caller button, drives it into a garage slot on
 * the road, and follows it into the garage room. The second parks a car on a lifter and fits a
 * spoiler and a door sticker. Each test builds its objects, wakes them and steps the host once
 * before any input, so every assert reads the state left by the game's own updates.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Zalmera.Tests
{
	public class CarTests : SceneTest
	{
		[Fact]
		public void CalledCarDrivenIntoGarageSlotSnapsThereWithItsDefects()
		{
			Managers(Clip("start engine"));
			var cm = CarManagerWithSlots();
			var rooms = Rooms(Scene.Type.Road, Scene.Type.Garage);
			var road = Road();
			var garageDoor = Toggle("GarageDoor", new Vector3(6, 7, 0));
			var garageSocket = Slot("GarageCarSocket", new Vector3(100, -1, 0), TagName.CarSlot);
			var slot = CarSlotOnRoad("GarageSlot", new Vector3(6, 4, 0), Scene.Type.Garage, garageDoor, road, garageSocket);
			var p = Car("Car", new Vector3(-30, -2.5f, 0), road, cm.carParent);
			// The called car is expected to arrive with at least one defect showing, so it is made
			// a broken car.
			p.car.theBrokenCar = true;
			p.car.withoutEngingeSound = null;   // a car with no driving sound goes into the slot as well
			var caller = Item("CarCaller", new Vector3(-6, 3, 0));
			caller.disableMove = true;
			// A unit square around the caller's centre, so the tap at (-6, 3) lands on its
			// collider.
			caller.gameObject.AddComponent<PolygonCollider2D>().SetPath(0, new[] { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) });
			var carCaller = caller.gameObject.AddComponent<CarCaller>();
			carCaller.carSlots = cm.leftCarSlot.GetComponentInParent<CarSlots>();
			carCaller.redLightButton = caller.GetComponent<SpriteRenderer>();
			// One clip serves all four caller sounds, because the test checks only positions and
			// parents.
			carCaller.clickSound = carCaller.carBeepSound = carCaller.commingSound = carCaller.sendingSound = Clip("click");
			carCaller.colors.Add(Color.red);
			// The car starts at x -30 and the assert after 3.5 s expects it at x -3.5 to -3, so
			// this is where it should stop.
			carCaller.carPosOnRoad = new Vector2(-3, -2.5f);
			Wake(garageDoor); Wake(garageSocket); Wake(slot); Wake(p.car); Wake(caller);
			Host.Step();

			Tap(new Vector3(-6, 3, 0));
			Host.Seconds(3.5f);
			Assert.InRange(p.car.transform.position.x, -3.5f, -3);
			// The defects showing on arrival are kept here and compared again after the room
			// change.
			var shown = p.car.Defects.Where(d => d.activeSelf).ToList();
			Assert.NotEmpty(shown);

			DriveCar(p.car, new Vector3(6, 3.8f, 0));
			Host.Seconds(0.5f);
			// Arriving in the road slot parents the car to the slot's first child, not to the slot
			// itself.
			Assert.Same(slot.transform.GetChild(0), p.car.transform.parent);

			rooms.GoToScene(Scene.Type.Garage, 0.5f);
			Assert.Same(garageSocket.transform, p.car.transform.parent);
			// activeInHierarchy catches defects that are hidden by an inactive parent in the
			// garage socket, so the same ones must still show there.
			Assert.Equal(shown, p.car.Defects.Where(d => d.activeInHierarchy));
		}

		[Fact]
		public void PartsAndStickersGoOntoMatchingCarSlotsWithTheirOnCarLook()
		{
			Managers();
			CarManagerWithSlots();
			Rooms(Scene.Type.Garage, Scene.Type.Road);
			Floor(-4);
			Container socket;
			// The lifter's car socket comes back through the out parameter, and ParkInGarage uses
			// it below.
			var lifter = Lifter(new Vector3(-6, -3, 0), new Vector3(0, -1, 0), out socket);
			var p = Car("Car", new Vector3(0, -1, 0), Road());
			var spoilerSlot = Slot("SpoilerSlot", new Vector3(-1.8f, -0.2f, 0), TagName.CarSpoiler, p.car.transform);
			spoilerSlot.GetComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
			var marker = Look(spoilerSlot.gameObject, "no spoiler");
			marker.enabled = false;
			// The slot stays locked and its marker hidden until a part that targets it is picked
			// up.
			spoilerSlot.DoNotAcceptAnything = true;
			spoilerSlot.gameObject.SetActive(true);

			var spoiler = Item("Spoiler", new Vector3(4, -3.5f, 0));
			spoiler.targetContainers.Add(spoilerSlot);
			var part = spoiler.gameObject.AddComponent<CarItem>();
			part.onCarSprite = MakeSprite("spoiler on car");
			var sticker = Item("Sticker", new Vector3(6, -3.5f, 0));
			sticker.targetContainers.Add(p.doorStickerSlot);
			var look = sticker.gameObject.AddComponent<Sticker>();
			look.closedStickerSprite = MakeSprite("sticker closed");
			look.openedStickerSprite = MakeSprite("sticker opened");
			Wake(lifter); Wake(p.car); Wake(spoiler); Wake(sticker);
			ParkInGarage(p, socket, lifter);
			Host.Step();

			// Pressing the spoiler is expected to unlock its slot and show the marker previewing
			// the part's on-car sprite.
			Press(spoiler.transform.position);
			Assert.False(spoilerSlot.DoNotAcceptAnything);
			Assert.True(marker.enabled);
			Assert.Same(part.onCarSprite, marker.sprite);
			DragTo(spoilerSlot.transform.position);
			Release();
			Assert.Same(spoilerSlot.transform, spoiler.transform.parent);
			Assert.Same(part.onCarSprite, spoiler.GetComponent<SpriteRenderer>().sprite);
			// Once filled, the slot locks again and the preview marker is hidden.
			Assert.True(spoilerSlot.DoNotAcceptAnything);
			Assert.False(marker.enabled);

			DragAndDrop(sticker.transform.position, p.doorStickerSlot.transform.position);
			Assert.Same(look.closedStickerSprite, p.door.stickerSr.sprite);
			// The tap is 0.3 right of the door's centre, so it hits the door rather than the
			// sticker on it.
			Tap(p.door.transform.position + new Vector3(0.3f, 0, 0));
			Assert.True(p.door.open);
			Assert.Same(p.door.openSprite, p.door.doorSr.sprite);
			Assert.Same(look.openedStickerSprite, p.door.stickerSr.sprite);

			// Dropped away from the car, the spoiler is unparented and its sprite is again the one
			// named after the item.
			DragAndDrop(spoilerSlot.transform.position, new Vector3(4, -3, 0));
			Assert.Null(spoiler.transform.parent);
			Assert.Equal("Spoiler", spoiler.GetComponent<SpriteRenderer>().sprite.name);
		}
	}
}
