/*
 * Covers the rim shop and two garage tools. The rim test gives RandomCarRims six shelves, seven
 * rim prefabs made for a shelf and the car's rim slot, and two buttons to the auto supply room. It
 * checks the shelves after two frames and after a button tap, then swaps the fitted rim for a
 * bought one. The screw and gas gun tests press a tool, drag it over or beside the car, and read
 * the animator state, playback, sorting order and tank.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Zalmera.Tests
{
	public class RimAndToolTests : SceneTest
	{
		[Fact]
		public void ShopShelvesGetSixRimPairsRefilledOnEachVisitAndAShopRimReplacesTheFittedOne()
		{
			Managers();
			CarManagerWithSlots();
			Rooms(Scene.Type.Garage, Scene.Type.AutoSupply);
			Floor(-4);
			var menu = Obj("MenuCanvas");
			menu.AddComponent<MenuCanvas>().menu = Obj("Menu");
			Wake(menu);
			var p = GarageCar(Vector3.zero);
			var rimSlot = p.leftTire.rimContainer.GetComponent<Container>();

			var shelves = new List<Container>();
			// The shelves stand at x -6, -3.6, -1.2, 1.2, 3.6 and 6, all at y 3.
			for (int i = 0; i < 6; i++)
				shelves.Add(Wake(Slot("RimShelf " + i, new Vector3(-6 + 2.4f * i, 3, 0), TagName.CarRim)));
			// Seven rim prefabs parked out of view, each made for the shelves and the car's rim slots.
			var prefabs = new List<GameObject>();
			for (int i = 0; i < 7; i++)
			{
				// Each prefab sits 10 units further left, far off screen; its 0.6 scale is what is
				// later seen restored to 1 on the car.
				var rim = Rim("Rim " + i, new Vector3(-1000 - 10 * i, -1000, 0));
				rim.transform.localScale = new Vector3(0.6f, 0.6f, 1);
				rim.targetContainers.Add(shelves[0]);
				rim.targetContainers.Add(rimSlot);
				rim.gameObject.SetActive(true);
				prefabs.Add(rim.gameObject);
			}
			var buttons = new ButtonGoToScene[2];
			for (int i = 0; i < 2; i++)
			{
				var pc = Item("ToAutoSupply " + i, new Vector3(6, -2 + i, 0));
				pc.disableMove = true;
				buttons[i] = pc.gameObject.AddComponent<ButtonGoToScene>();
				buttons[i].GoToScene = Scene.Type.AutoSupply;
				Wake(pc);
			}
			var shop = Obj("RimShop").AddComponent<RandomCarRims>();
			shop.rimContainers = shelves;
			shop.allTheRims = prefabs;
			shop.toAutoSupplyButton = buttons[0];
			shop.toAutoSupplyButton2 = buttons[1];
			Wake(shop);
			// Two frames let the shop fill the shelves before they are read.
			Host.Frames(2);

			// Each shelf holds a pair of one rim, the copy slid aside; no rim on two shelves.
			var shown = new List<Sprite>();
			foreach (var shelf in shelves)
			{
				Assert.Equal(2, shelf.transform.childCount);
				var pair = shelf.GetComponentsInChildren<RimItem>().Select(r => r.GetComponent<SpriteRenderer>().sprite).ToList();
				Assert.Same(pair[0], pair[1]);
				shown.Add(pair[0]);
				// The copy, the second child, sits 0.2 to the right and 0.01 nearer the camera.
				Assert.Equal(new Vector3(0.2f, 0, -0.01f), shelf.transform.GetChild(1).localPosition);
			}
			// Six distinct sprites out of seven prefabs, so no rim shows on two shelves.
			Assert.Equal(6, shown.Distinct().Count());

			var old = shelves[0].transform.GetChild(0);
			// A new visit destroys the old rims and puts a fresh pair on every shelf; the old
			// transform then compares equal to null.
			Tap(buttons[0].transform.position);
			Host.Seconds(0.3f);
			Assert.True(old == null);
			Assert.All(shelves, s => Assert.Equal(2, s.transform.childCount));

			// The fitted rim is pulled off the tyre (it keeps its circle on the pick layer, as every rim has)
			// and a rim from the shelf goes on in its place.
			var fitted = rimSlot.transform.GetChild(0).GetComponent<PickController>();
			// Put on the pick layer so the drag from the slot picks up the fitted rim.
			fitted.gameObject.layer = PickLayer;
			DragAndDrop(rimSlot.transform.position, new Vector3(-4, -3, 0));
			Assert.True(rimSlot.IsEmpty);
			Press(shelves[2].transform.position);
			var bought = InputManager.Instance.TopMost;
			DragTo(rimSlot.transform.position);
			Release();
			// The bought rim takes the slot, goes back to scale one and has its box collider off;
			// the old rim is left with no parent.
			Assert.Same(rimSlot.transform, bought.transform.parent);
			Assert.Equal(Vector3.one, bought.transform.localScale);
			Assert.False(bought.GetComponent<BoxCollider2D>().enabled);
			Assert.Null(fitted.transform.parent);
		}

		[Fact]
		public void ElectricScrewRunsOnlyWhileHeldOverTheCar()
		{
			Managers(Clip("drill"));
			Floor();
			var p = GarageCar(Vector3.zero);
			var tool = Tool("Electric screw", new Vector3(4, 2, 0));
			var anim = Anim(tool.gameObject, "Start", 1, "Stop", 1);
			var screw = tool.gameObject.AddComponent<ElectricScrew>();
			screw.layerMask = 1 << PickLayer;
			screw.sound = Clip("drill");
			Wake(tool);
			Host.Step();
			var ps = tool.GetComponentInChildren<ParticleSystem>();
			var sound = tool.GetComponentInChildren<AudioSource>();

			Press(tool.transform.position);
			// Over the car the screw starts: Start state, particles, drill sound, and the same
			// sorting order as the car.
			DragTo(new Vector3(-0.5f, 0, 0));
			Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("Start"));
			Assert.True(ps.isPlaying);
			Assert.True(sound.isPlaying);
			Assert.Equal(p.car.GetComponentInChildren<SpriteRenderer>().sortingOrder, tool.GetComponent<SpriteRenderer>().sortingOrder);

			// Away from the car it stops and is drawn at order 1000.
			DragTo(new Vector3(4, 2, 0));
			Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("Stop"));
			Assert.False(ps.isPlaying);
			Assert.False(sound.isPlaying);
			Assert.Equal(1000, tool.GetComponent<SpriteRenderer>().sortingOrder);

			DragTo(new Vector3(-0.5f, 0, 0));
			Assert.True(ps.isPlaying);
			// Letting go over the car also stops it.
			Release();
			Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("Stop"));
			Assert.False(ps.isPlaying);
			Assert.False(sound.isPlaying);
		}

		[Fact]
		public void GasGunHeldLeftOfTheFunnelFillsTheTank()
		{
			Managers();
			Floor();
			var p = GarageCar(Vector3.zero);
			var funnel = FunnelTool("Gas funnel", new Vector3(-4, 2, 0), p.gasFunnelSlot);
			// A gas can with GasGun added, placed left of the funnel.
			var gun = GasCanTool(new Vector3(-6, 3.5f, 0), p.car.transform.parent);
			gun.gameObject.AddComponent<GasGun>();
			Wake(funnel); Wake(gun);
			Host.Step();
			var pour = gun.GetComponentInChildren<ParticleSystem>(true);

			Tap(p.gasHole.transform.position);
			DragAndDrop(funnel.transform.position + FunnelBody, p.gasFunnelSlot.transform.position + FunnelBody);
			Press(gun.transform.position);
			// Held 2 left of and 1.5 above the slot, the mirror of the can's pour spot, the gun
			// flips to x scale -1 and settles at (-1.9, 0.95) from the slot.
			DragTo(p.gasFunnelSlot.transform.position + new Vector3(-2, 1.5f, 0));
			Assert.Equal(-1, gun.transform.localScale.x);
			Assert.Equal(p.gasFunnelSlot.transform.position + new Vector3(-1.9f, 0.95f, 0), gun.transform.position);
			Assert.True(pour.isPlaying);
			Host.Seconds(10);
			Release();
			Assert.True(p.gasDefect.GetComponent<GasDefectController>().isFilled);
			Assert.True(p.gasDefect.gasIsFull);
		}
	}
}
