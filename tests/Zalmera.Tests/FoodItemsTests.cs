/*
 * Tests food items. A tapped chips bag opens and hands out chips until it turns to trash. A burned
 * cookie shows crumbs on the floor but its own sprite when held. A tray's hotdog place takes a
 * hotdog only after the tray itself has been dragged and put down.
 */
using UnityEngine;
using Xunit;

namespace Zalmera.Tests
{
	public class FoodItemsTests : SceneTest
	{
		[Fact]
		public void ChipsBagOpensGivesItsChipsAndEndsAsTrash()
		{
			var input = Managers();
			Floor();
			var bag = Item("Chips bag", new Vector3(0, -3.5f, 0));
			var opener = bag.gameObject.AddComponent<ChipsOpener>();
			opener.openedSprite = MakeSprite("open bag");
			opener.trashSprite = MakeSprite("empty bag");
			var chip = Prefab(Item("Chip", Vector3.zero));
			// The opening is a spawner inside the bag that puts a new chip in the hand on each
			// press, two at most.
			var opening = Spawner("Bag opening", new Vector3(0, -3.2f, 0), bag.transform, chip);
			opening.generateInHand = true;
			opening.nrOfSpawns = 2;
			opening.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1, 0.4f);
			Look(opening.gameObject, "chips inside");
			Wake(bag);
			Host.Step();
			var bagLook = bag.GetComponent<SpriteRenderer>();

			// A tap shows the open sprite and activates the opening.
			Tap(new Vector3(0, -3.2f, 0));
			Assert.Same(opener.openedSprite, bagLook.sprite);
			Assert.True(opening.gameObject.activeSelf);
			Host.Step();

			// Each press on the opening yields a cloned chip as the topmost pick. After the second
			// chip the bag shows its trash sprite.
			for (int i = 1; i <= 2; i++) {
				Press(new Vector3(0, -3.2f, 0));
				Assert.Equal("Chip(Clone)", input.TopMost.name);
				DragTo(new Vector3(2 * i, 0, 0));
				Release();
				Assert.Same(i < 2 ? opener.openedSprite : opener.trashSprite, bagLook.sprite);
			}
			// With its spawns used up, a press picks the opening itself.
			Press(new Vector3(0, -3.2f, 0));
			Assert.Same(opening.GetComponent<PickController>(), input.TopMost);
			Release();
		}

		[Fact]
		public void BurnedCookieLooksBurnedOnTheFloorAndWholeInTheHand()
		{
			Managers();
			Floor();
			Sprite crumbs = MakeSprite("burned crumbs");
			Cookie Make(string name, float x, FoodElement.CookingState state)
			{
				var pc = Item(name, new Vector3(x, 0, 0));
				pc.gameObject.AddComponent<FoodElement>().currentState = state;
				var cookie = pc.gameObject.AddComponent<Cookie>();
				cookie.onGroundSprite = crumbs;
				Wake(pc);
				return cookie;
			}
			var burned = Make("Burned cookie", -2, FoodElement.CookingState.Burned);
			var baked = Make("Baked cookie", 2, FoodElement.CookingState.Cooked);
			Host.Step();
			// The sprite the burned cookie shows before it is dropped, used later as its in-hand
			// look.
			Sprite burnedInHand = burned.GetComponent<SpriteRenderer>().sprite;
			Sprite bakedLook = baked.GetComponent<SpriteRenderer>().sprite;

			DragAndDrop(new Vector3(-2, 0, 0), new Vector3(-4, 0, 0));
			DragAndDrop(new Vector3(2, 0, 0), new Vector3(4, 0, 0));
			// On the floor, only the burned cookie switches to the crumbs sprite.
			Assert.Same(crumbs, burned.GetComponent<SpriteRenderer>().sprite);
			Assert.Same(bakedLook, baked.GetComponent<SpriteRenderer>().sprite);
			Host.Seconds(1);
			Press(burned.transform.position);
			// Picked up again, the burned cookie shows its earlier sprite.
			Assert.Same(burnedInHand, burned.GetComponent<SpriteRenderer>().sprite);
			Release();
		}

		[Fact]
		public void TrayTakesAHotdogOnlyOnceItHasBeenPutDown()
		{
			Managers();
			Floor();
			var trayPc = Item("Tray", new Vector3(0, -3.5f, 0));
			var tray = trayPc.gameObject.AddComponent<FoodTray>();
			tray.hotdogContainer = Slot("Hotdog place", new Vector3(0, -3.5f, 0), TagName.HotDog, tray.transform);
			// The hotdog place's collider starts disabled.
			tray.hotdogContainer.GetComponent<BoxCollider2D>().enabled = false;
			var hotdog = Item("Hotdog", new Vector3(-4, -3.5f, 0), null, 1);
			hotdog.targetContainers.Add(tray.hotdogContainer);
			WakeTree(tray.gameObject); Wake(hotdog);
			Host.Step();

			// Dropped onto a tray that has not yet been put down, the hotdog is refused.
			DragAndDrop(new Vector3(-4, -3.5f, 0), new Vector3(0, -3.4f, 0));
			Assert.Null(hotdog.transform.parent);
			Host.Seconds(1);
			DragAndDrop(hotdog.transform.position, new Vector3(-4, -3, 0));
			Host.Seconds(1);

			// Dragging the tray to x = 3 and releasing it counts as putting it down.
			DragAndDrop(new Vector3(0, -3.5f, 0), new Vector3(3, -3.5f, 0));
			Host.Seconds(1);
			DragAndDrop(hotdog.transform.position, new Vector3(3, -3.4f, 0));
			// Now the hotdog place takes the hotdog.
			Assert.Same(tray.hotdogContainer.transform, hotdog.transform.parent);
		}
	}
}
