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
			var card = Item("Pass card", new Vector3(-4, -3, 0));
			card.targetContainers.Add(reader);
			card.gameObject.AddComponent<PassCard>();
			var car = WashCar(new Vector3(3, -1, 0), roadCars.transform);   // a car waiting under the barricade
			ShowChildren(go.transform);
			Wake(go); Wake(card); Wake(car);
			Host.Step();
			Assert.True(barricade.isClosed);

			DragAndDrop(card.transform.position, reader.transform.position);
			Host.Step();
			Assert.Same(reader.transform, card.transform.parent);
			Assert.False(barricade.isClosed);
			Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("Open"));

			Host.Seconds(6);   // past the 5 s check: the car is still under it
			Assert.False(barricade.isClosed);
			Assert.True(card == null);   // the card slid in and went

			car.transform.position = new Vector3(9, -1, 0);   // the car drove on
			Host.Seconds(5);
			Assert.True(barricade.isClosed);
			Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("Close"));
		}

		[Fact]
		public void PotholeShrinksOnTapsAndVanishes()
		{
			Managers();
			var obstacle = Obj("Road obstacle", new Vector3(0, -2, 0));
			var hole = Item("Pothole", obstacle.transform.position, obstacle.transform);
			hole.disableMove = true;
			var holeController = hole.gameObject.AddComponent<HoleController>();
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
			pillar.clickCount = 3;
			ShowChildren(go.transform);
			Wake(go);
			Host.Step();

			Tap(go.transform.position);
			Tap(go.transform.position);
			Assert.False(broken.enabled);
			Tap(go.transform.position);   // the third click breaks it
			Host.Seconds(0.5f);
			Assert.True(broken.enabled);
			Assert.False(lightSr.enabled);
			Assert.True(toggle.closed);
			Tap(go.transform.position);   // a broken light does not count clicks
			Assert.Equal(0, pillar.clickCount);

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
			nails.gameObject.AddComponent<NailsClicked>().bagPrefab = bagPrefab.gameObject;
			ShowChildren(managers.transform);
			ShowChildren(obstacle.transform);
			Wake(managers); Wake(obstacle);
			Host.Step();

			Tap(obstacle.transform.position);
			Host.Seconds(1);
			Assert.True(obstacle == null);
			var bag = trash.GetComponentInChildren<NailBag>();
			Assert.NotNull(bag);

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

			DragAndDrop(high.transform.position, new Vector3(-3, 2, 0));
			DragAndDrop(low.transform.position, new Vector3(3, -2, 0));
			Host.Seconds(1.5f);
			Assert.True(high.brokenPieces[0].gameObject.activeSelf);
			Assert.False(high.oldPieces[0].activeSelf);
			Assert.False(low.brokenPieces[0].gameObject.activeSelf);
			Assert.True(low.oldPieces[0].activeSelf);

			Host.Seconds(4.5f);   // the pieces fade out and the broken item goes
			Assert.True(high == null);
			Assert.False(low == null);
		}
	}
}
