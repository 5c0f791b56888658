/*
 * Tests for the dealership and the sticker shelf. The first test takes a car through a full sale
 * cycle across two rooms with explicit x bounds: into a sale slot, bought, out through the double
 * door onto the road, and sent away by the CarSender back to its start position. The second test
 * checks that a muffler shifts the car's exhaust smoke by its offset and back again, and that the
 * StickerShelf arrows slide the shelf one pair at a time.
 */
using UnityEngine;
using Xunit;

namespace Zalmera.Tests
{
	public class DealershipTests : SceneTest
	{
		[Fact]
		public void CarIsSoldBoughtDrivenOutThroughTheDoorAndSentAway()
		{
			Managers(Clip("sell"), Clip("drive"));
			var cm = CarManagerWithSlots();
			var slots = cm.leftCarSlot.GetComponentInParent<CarSlots>();
			// The road room runs to x 160, past the sender's mark (local x 130); the dealership is at x 300.
			var rooms = Rooms(Scene.Type.Road, Scene.Type.CarDealerShip);
			// The road room spans up to x 160, and the dealership room spans x 260 to 330 with its
			// navigator at 300.
			rooms.Scenes[0].Right.position = new Vector3(160, 0, 0);
			rooms.Scenes[1].Left.position = new Vector3(260, 0, 0);
			rooms.Scenes[1].Right.position = new Vector3(330, 0, 0);
			rooms.Scenes[1].Navigator.position = new Vector3(300, 0, 0);
			var road = Road("Road", -40, 160);
			var dealership = Obj("Dealership", new Vector3(300, 0, 0)).transform;
			// A trigger rectangle 80 wide and 8 high centred on the dealership, assigned to the
			// car below as its dealership road.
			var dsRoad = Obj("DealershipRoad", new Vector3(300, 0, 0), dealership).AddComponent<PolygonCollider2D>();
			dsRoad.isTrigger = true;
			dsRoad.SetPath(0, new[] { new Vector2(-40, -4), new Vector2(40, -4), new Vector2(40, 4), new Vector2(-40, 4) });
			slots.transform.position = dealership.position;
			// The sale slots sit at x 295 and 305, at y 3 above the driving line at y -2.5.
			cm.leftCarSlot.position = new Vector3(295, 3, 0);
			cm.rigthCarSlot.position = new Vector3(305, 3, 0);

			var doorGo = Obj("DoubleDoor", new Vector3(335, 0, 0), dealership);
			// The door's animator has a single Open state lasting 1 s.
			var doorAnim = Anim(doorGo, "Open", 1);
			var door = doorGo.AddComponent<DoubleDoor>();
			door.openAnimationName = "Open";

			var p = Car("Car", new Vector3(290, -2.5f, 0), road, dealership);
			p.car.roadCarDS = dsRoad;
			p.car.inCarDealerShip = true;
			p.car.doubleDoor = door;

			var senderPc = Item("CarSender", new Vector3(150, 4, 0));
			senderPc.disableMove = true;
			senderPc.gameObject.AddComponent<PolygonCollider2D>();
			var sender = senderPc.gameObject.AddComponent<CarSender>();
			sender.carSlots = slots;
			sender.onRoadCars = road.transform.parent;
			sender.redLightButton = senderPc.GetComponent<SpriteRenderer>();
			Wake(dsRoad); Wake(doorGo); Wake(p.car); Wake(senderPc);
			Host.Step();
			rooms.GoToScene(Scene.Type.CarDealerShip, 0.5f);

			// Sold: driven up into the left sale slot.
			DriveCar(p.car, new Vector3(295, 3, 0));
			Assert.Same(cm.leftCarSlot, p.car.transform.parent);
			Assert.Contains(p.car, slots.carsForSelling);
			Assert.False(p.car.carPurchased);
			// While it is for sale the car's pick controller is not marked as a car.
			Assert.False(p.pc.isCar);

			// Bought (the dealership's UI button), then driven down and out through the door.
			p.car.PurchaseCar();
			Assert.True(p.car.carPurchased);
			// Buying unlocks the sticker slot, and sending the car away locks it again.
			Assert.False(p.stickerSlot.DoNotAcceptAnything);
			DriveCar(p.car, new Vector3(295, -2.5f, 0));
			// Driving down from the slot toward the door opens it and plays the Open state.
			Assert.True(door.open);
			Assert.True(doorAnim.GetCurrentAnimatorStateInfo(0).IsName("Open"));
			// x 345 is past the door at 335 and the room's right edge at 330, and the car is
			// expected to come out on the road.
			DriveCar(p.car, new Vector3(345, -2.5f, 0));
			Assert.Equal(Scene.Type.Road, ScreenManager.Instance.SelectedScene);
			Assert.Same(road.transform.parent, p.car.transform.parent);
			Assert.False(p.car.inCarDealerShip);

			// On the road, driven past the sender's mark and sent away.
			DriveCar(p.car, new Vector3(140, -2.5f, 0));
			// The car stops between local x 130 and 160, the stretch the sender acts on.
			Assert.InRange(p.car.transform.localPosition.x, 130, 160);
			Tap(sender.transform.position);
			Host.Seconds(0.6f);
			// After 0.6 s the car is expected to be moving off between x 170 and 255, and 0.7 s
			// later to be back at its start position.
			Assert.InRange(p.car.transform.position.x, 170, 255);
			Host.Seconds(0.7f);
			Assert.Equal(p.car.startPos, p.car.transform.position);
			Assert.Contains(p.car, slots.unPurchasedCars);
			Assert.False(p.car.carPurchased);
			Assert.False(p.pc.isCar);
			Assert.True(p.stickerSlot.DoNotAcceptAnything);
		}
			[Fact]
		public void ShelfSlidesStickersIntoViewAndPartsMoveTheExhaustSmoke()
		{
			Managers(Clip("click"));
			CarManagerWithSlots();
			Rooms(Scene.Type.Garage, Scene.Type.Road);
			Floor(-4);
			var p = GarageCar(Vector3.zero);
			// The smoke's local position before any muffler, the baseline for both smoke asserts.
			var smoke = p.car.carSmoke.transform;
			Vector3 smokeAt = smoke.localPosition;

			var mufflerSlot = Slot("MufflerSlot", new Vector3(-2.1f, -0.5f, 0), TagName.MufflerContainer, p.car.transform);
			mufflerSlot.GetComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
			Look(mufflerSlot.gameObject, "no muffler").enabled = false;
			mufflerSlot.DoNotAcceptAnything = true;
			// Receiving a part in this slot moves the smoke transform given here.
			mufflerSlot.gameObject.AddComponent<MovePsOnReceive>().carSmoke = smoke;
			var muffler = Item("Muffler", new Vector3(4, -3.5f, 0));
			muffler.targetContainers.Add(mufflerSlot);
			var part = muffler.gameObject.AddComponent<CarItem>();
			part.onCarSprite = MakeSprite("muffler on car");
			// This offset is expected to be added to the smoke's local position while the muffler
			// is fitted, and removed when it comes off.
			part.psOffset = new Vector2(-0.5f, 0.1f);

			// The shelf: arrows, and eight sticker pairs on its sliding child; one sticker is for the body.
			var shelfGo = Obj("StickerShelf", new Vector3(0, 3, 0));
			var shelves = Obj("Shelves", new Vector3(0, 3, 0), shelfGo.transform);
			var pairs = new GameObject[8];
			for (int i = 0; i < pairs.Length; i++)
			{
				// Pairs are 2.57 apart, so at shelf position n the sliding child is expected at
				// local x -n times 2.57.
				pairs[i] = Obj("Pair " + i, new Vector3(i * 2.57f, 3, 0), shelves.transform);
				pairs[i].SetActive(true);
			}
			shelves.SetActive(true);
			var sticker = Item("Sticker", pairs[5].transform.position, pairs[5].transform, 5);
			sticker.targetContainers.Add(p.stickerSlot);
			var look = sticker.gameObject.AddComponent<Sticker>();
			look.closedStickerSprite = MakeSprite("sticker closed");
			sticker.gameObject.SetActive(true);
			var shelf = shelfGo.AddComponent<StickerShelf>();
			shelf.leftArrow = Item("LeftArrow", new Vector3(-6, 1, 0));
			shelf.rightArrow = Item("RightArrow", new Vector3(6, 1, 0));
			foreach (var arrow in new[] { shelf.leftArrow, shelf.rightArrow })
			{
				arrow.disableMove = true;
				arrow.GetComponent<SpriteRenderer>().enabled = false;
				Wake(arrow);
			}
			shelf.stickerPairs = pairs;
			shelf.clickSound = Clip("click");
			// The shelf starts at its limit.
			shelf.shelfPosition = shelf.limitCount;
			Wake(mufflerSlot); Wake(muffler); Wake(shelfGo);
			Host.Step();

			DragAndDrop(muffler.transform.position, mufflerSlot.transform.position);
			Assert.Same(mufflerSlot.transform, muffler.transform.parent);
			Assert.Equal(smokeAt + new Vector3(-0.5f, 0.1f, 0), smoke.localPosition);
			DragAndDrop(muffler.transform.position, new Vector3(4, -3.5f, 0));
			Assert.Null(muffler.transform.parent);
			Assert.Equal(smokeAt, smoke.localPosition);

			// One step per tap, none while sliding; the right arrow stops at limitCount.
			Tap(shelf.leftArrow.transform.position);
			// The left arrow's sprite shows right after the first tap, and the second tap, made
			// while the shelf slides, is ignored.
			Assert.True(shelf.leftArrow.GetComponent<SpriteRenderer>().enabled);
			Tap(shelf.leftArrow.transform.position);
			Host.Seconds(0.5f);
			Assert.Equal(5, shelf.shelfPosition);
			Assert.Equal(-5 * 2.57f, shelves.transform.localPosition.x, 3);
			Assert.False(shelf.leftArrow.GetComponent<SpriteRenderer>().enabled);
			// At position 5 only pairs 4 to 7 are active.
			Assert.Equal(new[] { false, false, false, false, true, true, true, true }, System.Array.ConvertAll(pairs, g => g.activeSelf));
			Tap(shelf.rightArrow.transform.position);
			Host.Seconds(0.5f);
			Tap(shelf.rightArrow.transform.position);
			Host.Seconds(0.5f);
			// Two right taps half a second apart are expected to leave the shelf at 4, with pair 3
			// back in view.
			Assert.Equal(4, shelf.shelfPosition);
			Assert.True(pairs[3].activeSelf);

			DragAndDrop(sticker.transform.position, p.stickerSlot.transform.position);
			Assert.Same(p.stickerSlot.transform, sticker.transform.parent);
			// A body sticker shows its closed sprite on the car's sticker layer.
			Assert.Same(look.closedStickerSprite, p.stickers.GetComponentInChildren<SpriteRenderer>().sprite);
		}
	}
}
