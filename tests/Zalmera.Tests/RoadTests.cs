/*
 * Exercises the road scene's objects: a barricade opened by a pass card, potholes and nails
 * cleared by taps, and a light pillar that breaks and mends. It also covers items that break or
 * fade after a fall, obstacles regenerated on each road visit, and road items kept on a polygon
 * road. Each test builds inactive objects with the Kit helpers, wakes them, runs one frame, then
 * drives mouse input and host time. Destruction is checked with == null, which is how a destroyed
 * UnityEngine object compares.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Zalmera.Tests
{
	public class RoadTests : SceneTest
	{
		[Fact]
		public void PassCardOpensTheBarricadeWhichClosesAgainWithNoCarUnderIt()
		{
			Managers();
			var roadCars = Obj("Road cars");
			var go = Obj("Barricade", new Vector3(3, 0, 0));
			var anim = Anim(go, "Open", 1, "Close", 1);
			var barricade = go.AddComponent<Barricade>();
			barricade.onRoadCars = roadCars.transform;
			barricade.arrowSr = Look(Obj("Arrow", go.transform.position, go.transform));
			var reader = Slot("Card reader", new Vector3(5, -2, 0), TagName.Card, go.transform);
			// A local factory, so the second card, made after the barricade closes, is built the
			// same way as the first.
			PickController Card()
			{
				var pc = Item("Pass card", new Vector3(-4, -3, 0));
				pc.targetContainers.Add(reader);
				pc.gameObject.AddComponent<PassCard>();
				return pc;
			}
			var card = Card();
			// roadCars is the barricade's onRoadCars, so this car under x 3 is what keeps it from
			// closing.
			var car = WashCar(new Vector3(3, -1, 0), roadCars.transform);   // a car waiting under the barricade
			ShowChildren(go.transform);
			Wake(go); Wake(card); Wake(car);
			Host.Step();
			Assert.True(barricade.isClosed);

			// After the drop and one more frame, the card sits in the reader and the barricade is
			// open.
			DragAndDrop(card.transform.position, reader.transform.position);
			Host.Step();
			Assert.Same(reader.transform, card.transform.parent);
			Assert.False(barricade.isClosed);
			Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("Open"));

			Host.Seconds(6);   // past the 5 s check: the car is still under it
			Assert.False(barricade.isClosed);
			Assert.True(card == null);   // the card slid in and went

			car.transform.position = new Vector3(9, -1, 0);   // the car drove on
			// Within 5 s of the car leaving, the barricade closes and plays Close.
			Host.Seconds(5);
			Assert.True(barricade.isClosed);
			Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("Close"));

			// A fresh card opens it again, so the reader keeps working after a card has gone.
			var second = Wake(Card());
			Host.Step();
			DragAndDrop(second.transform.position, reader.transform.position);
			Assert.Same(reader.transform, second.transform.parent);
			Assert.False(barricade.isClosed);
		}

		[Fact]
		public void PotholeShrinksOnTapsAndVanishes()
		{
			Managers();
			var obstacle = Obj("Road obstacle", new Vector3(0, -2, 0));
			var hole = Item("Pothole", obstacle.transform.position, obstacle.transform);
			hole.disableMove = true;
			var holeController = hole.gameObject.AddComponent<HoleController>();
			// With three smaller sprites, three taps shrink the pothole and a fourth removes it.
			for (int i = 1; i <= 3; i++)
				holeController.smallerSprites.Add(MakeSprite("hole " + i));
			ShowChildren(obstacle.transform);
			Wake(obstacle);
			Host.Step();

			for (int i = 1; i <= 3; i++)
			{
				Tap(obstacle.transform.position);
				Assert.Equal("hole " + i, hole.GetComponent<SpriteRenderer>().sprite.name);
			}
			Tap(obstacle.transform.position);
			// The whole obstacle goes, not only the pothole under it.
			Assert.True(obstacle == null);
		}

		[Fact]
		public void LightPillarBreaksAfterItsClicksAndMendsAfter25s()
		{
			Managers(Clip("switch"));
			var go = Obj("Light pillar", new Vector3(2, 0, 0));
			go.layer = LayerMask.NameToLayer("L_PICK");
			go.AddComponent<BoxCollider2D>().size = new Vector2(1, 4);
			go.AddComponent<PickController>().disableMove = true;
			var broken = Look(Obj("Broken pillar", go.transform.position, go.transform));
			broken.enabled = false;
			var lightSr = Look(Obj("Light", go.transform.position, go.transform));
			Anim(go, "LightOff", 0.5f, "LightOn", 0.5f);
			var toggle = go.AddComponent<ToggleAnimation>();
			toggle.AnimatinName1 = "LightOn";
			toggle.AnimatinName2 = "LightOff";
			var pillar = go.AddComponent<LightPillar>();
			pillar.lightSr = lightSr;
			pillar.switchSound = Clip("switch");
			// Three clicks break the pillar; the test then reads the count as 0 while broken and 3
			// after mending.
			pillar.clickCount = 3;
			ShowChildren(go.transform);
			Wake(go);
			Host.Step();

			Tap(go.transform.position);
			Tap(go.transform.position);
			Assert.False(broken.enabled);
			Tap(go.transform.position);   // the third click breaks it
			// The wait matches the 0.5 s animation states before the broken look is checked.
			Host.Seconds(0.5f);
			Assert.True(broken.enabled);
			Assert.False(lightSr.enabled);
			Assert.True(toggle.closed);
			Tap(go.transform.position);   // a broken light does not count clicks
			// The count is 0 after breaking and the fourth tap leaves it there.
			Assert.Equal(0, pillar.clickCount);

			// After 25 s the pillar is whole and lit again, counts 3 clicks, and toggling animates
			// once more.
			Host.Seconds(25);
			Assert.False(broken.enabled);
			Assert.True(lightSr.enabled);
			Assert.Equal(3, pillar.clickCount);
			Assert.False(toggle.dontAnimate);
		}

		[Fact]
		public void NailsGoIntoABagThatGoesAwayAfter60s()
		{
			Managers();
			var managers = Obj("Car manager");
			var trash = Slot("Trash", new Vector3(-8, 4, 0), TagName.Trash, managers.transform);
			managers.AddComponent<CarManager>().trashContainer = trash;
			var prefabs = Obj("Prefabs");   // stays inactive, as prefab assets are
			var bagPrefab = Item("Nail bag", Vector3.zero, prefabs.transform);
			bagPrefab.gameObject.AddComponent<NailBag>();
			bagPrefab.gameObject.SetActive(true);
			var obstacle = Obj("Road obstacle", new Vector3(0, -2, 0));
			var nails = Item("Nails", obstacle.transform.position, obstacle.transform);
			nails.disableMove = true;
			// Tapping the nails makes a bag from this prefab, which ends up under the car
			// manager's trash slot.
			nails.gameObject.AddComponent<NailsClicked>().bagPrefab = bagPrefab.gameObject;
			ShowChildren(managers.transform);
			ShowChildren(obstacle.transform);
			Wake(managers); Wake(obstacle);
			Host.Step();

			Tap(obstacle.transform.position);
			Host.Seconds(1);
			// Within a second the nails' obstacle is destroyed.
			Assert.True(obstacle == null);
			var bag = trash.GetComponentInChildren<NailBag>();
			Assert.NotNull(bag);

			// About 58 s after the tap the bag is still there; 3 s later, past 60 s, it is gone.
			Host.Seconds(57, 0.1f);
			Assert.False(bag == null);
			Host.Seconds(3);
			Assert.True(bag == null);
		}

		[Fact]
		public void DroppedItemBreaksOnlyFromHighEnough()
		{
			Managers(Clip("break"));
			Floor(-4);
			// Each bottle stands just above the floor top at -4, showing a whole piece with a
			// hidden shard.
			BrokeAndFade Bottle(float x)
			{
				var item = Item("Bottle", new Vector3(x, -3.5f, 0));
				var b = item.gameObject.AddComponent<BrokeAndFade>();
				b.brakeSound = Clip("break");
				b.oldPieces.Add(Obj("Whole", item.transform.position, item.transform));
				Look(b.oldPieces[0]).gameObject.SetActive(true);
				b.brokenPieces.Add(Look(Obj("Shard", item.transform.position, item.transform)));
				Wake(item);
				return b;
			}
			var high = Bottle(-3);
			var low = Bottle(3);
			Host.Step();

			// Dropped from y 2, the high bottle falls about six units, enough to break. The low
			// one falls about two units from -2 and stays whole.
			DragAndDrop(high.transform.position, new Vector3(-3, 2, 0));
			DragAndDrop(low.transform.position, new Vector3(3, -2, 0));
			Host.Seconds(1.5f);
			Assert.True(high.brokenPieces[0].gameObject.activeSelf);
			Assert.False(high.oldPieces[0].activeSelf);
			Assert.False(low.brokenPieces[0].gameObject.activeSelf);
			Assert.True(low.oldPieces[0].activeSelf);

			Host.Seconds(4.5f);   // the pieces fade out and the broken item goes
			Assert.True(high == null);
			// The bottle that never broke is not removed.
			Assert.False(low == null);
		}

		[Fact]
		public void EachRoadVisitRegeneratesTheObstaclesAndPutsTheNextInOneSlot()
		{
			Managers();
			var rooms = Rooms(Scene.Type.MainMenu, Scene.Type.Road);   // the road shown around x 100
			var prefabs = Obj("Prefabs");   // stays inactive, as prefab assets are
			var prefab = Obj("Pothole obstacle", Vector3.zero, prefabs.transform);
			var hole = Item("Pothole", Vector3.zero, prefab.transform);
			hole.disableMove = true;
			var holes = hole.gameObject.AddComponent<HoleController>();
			for (int i = 1; i <= 3; i++)
				holes.smallerSprites.Add(MakeSprite("hole " + i));
			ShowChildren(prefabs.transform);
			var root = Obj("Road obstacles", new Vector3(100, -2, 0));
			var obstacles = root.AddComponent<Obstacles>();
			for (int i = 0; i < 3; i++)
			{
				var holder = Obj("Obstacle " + i, new Vector3(100, -20, 0), root.transform);   // parked out of view
				holder.AddComponent<GenerateObstacle>().prefabToGenerate = prefab;
				obstacles.obstacles.Add(holder);
				// The slots lie at x 95, 100 and 105 on the road line y -2.
				obstacles.slots.Add(Obj("Slot " + i, new Vector3(95 + 5 * i, -2, 0), root.transform).transform);
			}
			ShowChildren(root.transform);
			Wake(root);
			Host.Step();

			for (int visit = 0; visit < 3; visit++)
			{
				// Each visit opens one slot and moves obstacles[visit] into it.
				rooms.GoToScene(Scene.Type.Road, 0.5f);
				Host.Step();
				var open = obstacles.slots.Where(s => s.gameObject.activeSelf).ToList();
				Assert.Single(open);
				Assert.Same(obstacles.obstacles[visit].transform, open[0].GetChild(0));
				// Each holder has one fresh obstacle, also the one cleared on the last visit.
				Assert.All(obstacles.obstacles, o => Assert.Equal("Pothole", o.GetComponentInChildren<SpriteRenderer>().sprite.name));
				Assert.All(obstacles.obstacles, o => Assert.Equal(1, o.transform.childCount));
				// Holders still under the root stay parked at (100, -20).
				Assert.All(obstacles.obstacles.Where(o => o.transform.parent == root.transform),
					o => Assert.Equal(new Vector3(100, -20, 0), o.transform.position));

				// Three taps shrink the pothole and the fourth clears it; the holder stays empty
				// until the next visit regenerates it.
				for (int tap = 0; tap < 4; tap++)
					Tap(open[0].position);
				Host.Step();
				Assert.Equal(0, obstacles.obstacles[visit].transform.childCount);
				rooms.GoToScene(Scene.Type.MainMenu, 0.5f);
			}
		}

		[Fact]
		public void RoadItemDraggedStaysOnTheRoadFacesItsWayAndScrollsTheViewAtTheScreenEdge()
		{
			Managers();
			Rooms(Scene.Type.Road);   // the room from -40 to 40, the view centred on 0
			var road = Obj("Road", Vector3.zero).AddComponent<PolygonCollider2D>();
			road.isTrigger = true;
			// The road is the rectangle x -40..40, y -4..2, within which RoadItem keeps the bike.
			road.SetPath(0, new[] { new Vector2(-40, -4), new Vector2(40, -4), new Vector2(40, 2), new Vector2(-40, 2) });
			var bike = Item("Motorbike", new Vector3(0, -2, 0));
			bike.isCar = true;   // it moves itself, as cars do
			// A drag of 5 is what brings the thrown bike to rest.
			bike.RigidbodyObj.drag = 5;
			Look(Obj("Motorbike look", bike.transform.position, bike.transform));
			var item = bike.gameObject.AddComponent<RoadItem>();
			item.road = road;
			item.minScaleDifference = 0.2f;
			ShowChildren(bike.transform);
			Wake(road); Wake(bike);
			Host.Step();

			Press(bike.transform.position);
			// Thirty frames of dragging, then 60 more, let the bike catch up with the finger.
			DragTo(new Vector3(4, -1, 0), 30);
			Host.Frames(60);
			Assert.Equal(4, bike.transform.position.x, 1);
			Assert.Equal(-1, bike.transform.position.y, 1);
			Assert.True(bike.transform.localScale.x < 0);   // faces right while moving right

			DragTo(new Vector3(-2, 5, 0), 30);   // above the road: it slides along the edge
			Host.Frames(60);
			Assert.Equal(-2, bike.transform.position.x, 1);
			// It stops just inside the road's top edge at y 2.
			Assert.InRange(bike.transform.position.y, 1.5f, 2);
			Assert.True(bike.transform.localScale.x > 0);

			Host.SetMousePosition(new Vector3(50, 300, 0));   // the finger at the left edge
			Host.Seconds(1);
			Assert.InRange(camera.transform.position.x, -11, -9);   // 10 units a second
			// The bike keeps following the finger, now near the left side of the moved view,
			// beyond x -12.
			Assert.True(bike.transform.position.x < -12);

			DragTo(new Vector3(camera.transform.position.x + 6, -1, 0), 10);
			float x = bike.transform.position.x;
			Release();   // while moving right: thrown on, it rolls to a stop on the road
			Host.Seconds(3);
			// It rolls at least half a unit on, then stops and stays on the road.
			Assert.True(bike.transform.position.x > x + 0.5f);
			Assert.Equal(0, bike.RigidbodyObj.velocity.x, 1);
			Assert.True(road.OverlapPoint(bike.transform.position));
		}

		[Fact]
		public void RoadItemGrabbedWhileBeingPushedBackIsPushedBackAgainWhenThrownOffTheRoad()
		{
			Managers();
			Rooms(Scene.Type.Road);
			var road = Obj("Road", Vector3.zero).AddComponent<PolygonCollider2D>();
			road.isTrigger = true;
			road.SetPath(0, new[] { new Vector2(-40, -4), new Vector2(5, -4), new Vector2(5, 2), new Vector2(-40, 2) });   // it ends at x 5
			var bike = Item("Motorbike", new Vector3(1, -2, 0));
			bike.isCar = true;
			Look(Obj("Motorbike look", bike.transform.position, bike.transform));
			bike.gameObject.AddComponent<RoadItem>().road = road;
			ShowChildren(bike.transform);
			Wake(road); Wake(bike);
			Host.Step();

			// Done twice, so the second grab interrupts the push back that started after the first
			// throw.
			for (int i = 0; i < 2; i++)
			{
				Press(bike.transform.position);
				// Twenty frames on the spot, then five frames right, give the release its
				// rightward speed.
				DragTo(new Vector3(1, -2, 0), 20);
				DragTo(new Vector3(4, -2, 0), 5);
				Release();   // thrown to the right, past the end of the road
				// Steps up to 60 frames until the bike has left the road.
				for (int frame = 0; frame < 60 && road.OverlapPoint(bike.transform.position); frame++)
					Host.Step();
				Assert.False(road.OverlapPoint(bike.transform.position));
				Host.Seconds(0.15f);   // the push back is under way when it is taken again
			}
			Host.Seconds(1);
			// After the second throw, too, it is pushed back onto the road within a second.
			Assert.True(road.OverlapPoint(bike.transform.position));
		}

		[Fact]
		public void DroppedThingFadesAwayItsDelayAfterItLastLanded()
		{
			Managers();
			Floor(-4);
			var can = Item("Empty can", new Vector3(0, -3.5f, 0));
			// With a fadeDelay of 3, the can goes 3 s after its last landing.
			can.gameObject.AddComponent<OnGroundFadeOut>().fadeDelay = 3;
			Wake(can);
			Host.Step();

			DragAndDrop(can.transform.position, new Vector3(0, 2, 0));   // lands about 1.1 s later
			Host.Seconds(2);
			Assert.False(can == null);
			DragAndDrop(can.transform.position, new Vector3(1, -1, 0));   // lands again before the first count ends
			Host.Seconds(2.5f);
			Assert.False(can == null);   // past the first landing's 3 s: the second landing restarted it
			Host.Seconds(2);
			// Here 4.5 s have passed since the second drop, enough for its 3 s delay to run out,
			// and the can is gone.
			Assert.True(can == null);
		}
	}
}
