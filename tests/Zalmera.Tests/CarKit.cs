using System.Collections.Generic;
using UnityEngine;
using Zalmera;

namespace Zalmera.Tests
{
	/// <summary>The parts of a car built by SceneTest.Car, as the scene's inspector fields would point at them.</summary>
	public class CarParts
	{
		public CarTest car;
		public PickController pc;
		public CarDefect gasDefect, scratchDefect, flatWheels, oilDefect, dirtDefect, electronicDefect;
		public ElectronicDefect electronicLight;
		public Scratch scratch;
		public TierItem leftTire, rightTire;
		public Container leftTireSlot, rightTireSlot, seat, scannerSocket, blackClipSlot, redClipSlot;
		public Container gasFunnelSlot, oilFunnelSlot, stickerSlot, doorStickerSlot;
		public GasHole gasHole;
		public CarDoor door;
		public StickerController stickers;
		public GameObject rimPrefab;
	}

	/// <summary>
	/// A car as a scene holds one: CarTest with every field set, its defects (CarDefect with a sprite sign;
	/// scratch, oil and electronic are the random ones in Defects, gas is always there, dirt and flat wheels
	/// come from the road), two tyres (TierItem) in their TireSlots, a door, the gas hole, the sticker area
	/// and the slots the repair tools go into. Also the rooms, the car manager and toggles a car needs.
	/// Everything is built inactive; Wake the car after the managers.
	/// </summary>
	public abstract partial class SceneTest
	{
		protected static int PickLayer { get { return LayerMask.NameToLayer("L_PICK"); } }
		/// <summary>Layer of car slots (CarTest.layerMask) and of screws (TireGun.layerMask).</summary>
		protected static int CarSlotLayer { get { return LayerMask.NameToLayer("L_CARSLOT"); } }
		protected static int ScrewLayer { get { return LayerMask.NameToLayer("L_SCREW"); } }

		/// <summary>Room navigation: one room per type, laid side by side 100 units apart (the first centred
		/// on x = 0, each 80 wide), and the view put in the first one.</summary>
		protected ScreenManager Rooms(params Scene.Type[] types)
		{
			var go = Obj("ScreenManager");
			var sm = go.AddComponent<ScreenManager>();
			for (int i = 0; i < types.Length; i++)
			{
				float x = i * 100;
				sm.Scenes.Add(new Scene {
					currentScene = types[i],
					Left = Obj(types[i] + " Left", new Vector3(x - 40, 0, 0), go.transform).transform,
					Right = Obj(types[i] + " Right", new Vector3(x + 40, 0, 0), go.transform).transform,
					Navigator = Obj(types[i] + " Navigator", new Vector3(x, 0, 0), go.transform).transform,
				});
			}
			Wake(go);
			Host.Step();
			sm.GoToScene(types[0], 0.5f);
			return sm;
		}

		/// <summary>CarManager with the dealership's two sale slots under a CarSlots, a car parent at the
		/// origin and an inactive dealership button (so a dragged car never hovers it).</summary>
		protected CarManager CarManagerWithSlots()
		{
			var go = Obj("CarManager");
			var cm = go.AddComponent<CarManager>();
			var slots = Obj("CarSlots", new Vector3(0, 100, 0), go.transform).AddComponent<CarSlots>();
			cm.leftCarSlot = Obj("LeftCarSlot", new Vector3(-5, 103, 0), slots.transform).transform;
			cm.rigthCarSlot = Obj("RightCarSlot", new Vector3(5, 103, 0), slots.transform).transform;
			cm.carParent = Obj("Cars", Vector3.zero, go.transform).transform;
			cm.carDealerShipButton = Obj("DealerShipButton", new Vector3(0, 120, 0)).AddComponent<ButtonGoToScene>();
			cm.leftSocketLimitX = new Vector2(-8, -2);
			cm.rightSocketLimitX = new Vector2(2, 8);
			Wake(cm.leftCarSlot.gameObject);
			Wake(cm.rigthCarSlot.gameObject);
			Wake(cm.carParent.gameObject);
			return cm;
		}

		/// <summary>A road collider from x0 to x1, y -4 up to y 2, with its 9 points in MoveCar's order:
		/// points 1-2 (x 3..9, the garage entrance) and 5-6 (x 23..29, the car wash entrance) raised to y 5,
		/// as MoveCar leaves them while a slot's door is closed.</summary>
		protected static PolygonCollider2D Road(string name = "Road", float x0 = -40, float x1 = 40, Transform parent = null)
		{
			if (parent == null)
				parent = Obj(name + " Scene").transform;
			var road = Obj(name, Vector3.zero, parent).AddComponent<PolygonCollider2D>();
			road.isTrigger = true;
			road.SetPath(0, new[] {
				new Vector2(x0, 2), new Vector2(3, 5), new Vector2(9, 5), new Vector2(12, 2), new Vector2(20, 2),
				new Vector2(23, 5), new Vector2(29, 5), new Vector2(x1, 2), new Vector2(x1, -4), new Vector2(x0, -4) });
			Wake(road);
			return road;
		}

		/// <summary>A tap-to-toggle object (door, lifter, lamp) with its own collider and an animator with
		/// "Open" and "Close" states of 0.5 s. Starts closed.</summary>
		protected static ToggleAnimation Toggle(string name, Vector3 position, Transform parent = null)
		{
			var pc = Item(name, position, parent);
			pc.disableMove = true;
			Anim(pc.gameObject, "Open", 0.5f, "Close", 0.5f);
			var toggle = pc.gameObject.AddComponent<ToggleAnimation>();
			toggle.AnimatinName1 = "Open";
			toggle.AnimatinName2 = "Close";
			return toggle;
		}

		/// <summary>The five pumping stages of a tyre: 0 full, 4 flattest.</summary>
		protected static List<TierItem.TireStage> TireStages(bool inAir)
		{
			var stages = new List<TierItem.TireStage>();
			for (int i = 0; i < 5; i++)
			{
				stages.Add(new TierItem.TireStage {
					tirePos = new Vector3(0, -0.05f * i, 0),
					tireScale = new Vector3(1 + (inAir ? 0 : 0.05f * i), 1 - 0.1f * i, 1),
					trianglePos = new Vector3(0, -0.3f - 0.02f * i, 0),
					triangleScale = new Vector3(1, 1 - 0.1f * i, 1),
					polyOffset = -0.185f * i,   // stage 4 = the -0.74 that BecameFlat sets
				});
			}
			return stages;
		}

		/// <summary>A rim: Rims look (rim sprite, tyre sprite on child 0), RimItem, on L_PICK.</summary>
		protected static PickController Rim(string name, Vector3 position, Transform parent = null)
		{
			var pc = Item(name, position, parent, 5);
			Look(Obj(name + " Tyre", position, pc.transform), name + " tyre", 4);
			pc.transform.GetChild(0).gameObject.SetActive(true);
			pc.gameObject.AddComponent<Rims>();
			pc.gameObject.AddComponent<RimItem>();
			pc.gameObject.AddComponent<CircleCollider2D>().radius = 0.3f;
			return pc;
		}

		/// <summary>A tyre (TierItem) on L_PICK: tyre sprite as child 0, flat triangle, rim slot (OnCarRim,
		/// closed) holding a fitted rim, one screw (RimScrew on L_SCREW, sign hidden), its own mud, mud group and mud
		/// area (inactive), five ground and air stages, both colliders and a kinematic body.</summary>
		protected static TierItem Tire(string name, Vector3 position, Transform parent = null, GameObject rimPrefab = null)
		{
			var go = Obj(name, position, parent);
			go.layer = PickLayer;
			Look(Obj(name + " Sprite", position, go.transform), name, 3).gameObject.SetActive(true);
			var triangle = Obj(name + " Triangle", position + new Vector3(0, -0.3f, 0), go.transform);
			Look(triangle, name + " triangle", 3);
			triangle.SetActive(true);

			var poly = go.AddComponent<PolygonCollider2D>();
			poly.SetPath(0, new[] { new Vector2(-0.6f, -0.6f), new Vector2(0.6f, -0.6f), new Vector2(0.6f, 0.6f), new Vector2(-0.6f, 0.6f) });
			go.AddComponent<BoxCollider2D>().size = new Vector2(1.2f, 1.2f);
			go.AddComponent<Rigidbody2D>().isKinematic = true;
			var pc = go.AddComponent<PickController>();
			pc.isBall = true;

			var rimSlot = Slot(name + " RimSlot", position, TagName.OnCarRim, go.transform);
			rimSlot.DoNotAcceptAnything = true;
			rimSlot.GetComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
			rimSlot.gameObject.SetActive(true);
			// A fitted rim: off the pick layer, its box off (as RimItem leaves it on an OnCarRim slot).
			var rim = Rim(name + " Rim", position, rimSlot.transform);
			rim.gameObject.layer = 0;
			rim.GetComponent<BoxCollider2D>().enabled = false;
			rim.gameObject.SetActive(true);

			var screw = Obj(name + " Screw", position + new Vector3(0.15f, 0.15f, 0), go.transform);
			screw.layer = ScrewLayer;
			screw.AddComponent<BoxCollider2D>().size = new Vector2(0.2f, 0.2f);
			// Its own body, so a ray names the screw and not the tyre (RaycastHit2D.transform).
			screw.AddComponent<Rigidbody2D>().isKinematic = true;
			var screwSign = Obj(name + " ScrewSign", screw.transform.position, screw.transform);
			Look(screwSign, "screw red", 6).enabled = false;
			screwSign.SetActive(true);
			screw.AddComponent<RimScrew>().greenSprite = MakeSprite("screw green");
			screw.SetActive(true);

			var mud = Obj(name + " Mud", position, go.transform);
			for (int i = 0; i < 2; i++)
				Look(Obj(name + " Mud " + i, position, mud.transform), "mud").gameObject.SetActive(true);
			Obj(name + " MudGroup", position, go.transform).AddComponent<MudGroupController>();
			Obj(name + " MudArea", position, go.transform).AddComponent<MudArea>();

			var tire = go.AddComponent<TierItem>();
			tire.flatTireTriangle = triangle.transform;
			tire.rimContainer = rimSlot.transform;
			tire.mud = mud.transform;
			tire.basRimPrefab = rimPrefab;
			tire.topSound = Clip("tire top");
			tire.bottomSound = Clip("tire bottom");
			tire.groundStages = TireStages(false);
			tire.airStages = TireStages(true);
			return tire;
		}

		/// <summary>A defect object (inactive) with a sprite sign on itself.</summary>
		protected static CarDefect Defect(string name, Vector3 position, Transform parent, bool withSign = true)
		{
			var go = Obj(name, position, parent);
			if (withSign)
				Look(go, name + " sign", 20);
			return go.AddComponent<CarDefect>();
		}

		/// <summary>
		/// A car at position on road (inactive): body 4 x 1.5 on L_PICK, facing right (carFront shown),
		/// drivable (isCar) and purchased, tyres at local (-1.3, -0.7) and (1.3, -0.7), door at (0.8, 0.3),
		/// gas hole at (-1.6, 0.2) with its gas defect (always active), the random defects (scratch, oil,
		/// electronic) and flat wheels and dirt inactive. Added to CarManager.Instance.cars when there is one.
		/// Each tyre's carLifterToggle is left for the test to set.
		/// </summary>
		protected static CarParts Car(string name, Vector3 position, PolygonCollider2D road, Transform parent = null)
		{
			var p = new CarParts();
			var go = Obj(name, position, parent);
			go.layer = PickLayer;
			var body = Look(go, name + " body", 2);
			var box = go.AddComponent<BoxCollider2D>();
			box.size = new Vector2(4, 1.5f);
			var rb = go.AddComponent<Rigidbody2D>();
			rb.isKinematic = true;
			rb.gravityScale = 0;
			rb.drag = 5;
			p.pc = go.AddComponent<PickController>();
			p.pc.isCar = true;
			Transform t = go.transform;
			Vector3 at(float x, float y) { return position + new Vector3(x, y, 0); }
			GameObject child(string n, float x, float y) { var c = Obj(name + " " + n, at(x, y), t); c.SetActive(true); return c; }
			Container slot(string n, float x, float y, TagName tag)
			{
				var c = Slot(name + " " + n, at(x, y), tag, t);
				c.GetComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
				c.gameObject.SetActive(true);
				return c;
			}

			var car = go.AddComponent<CarTest>();
			p.car = car;
			car.road = road;
			car.roadCarDS = road;
			car.layerMask = 1 << CarSlotLayer;
			car.layerMaskForObs = LayerMask.GetMask("L_OBSTACLE");
			car.spritesToPaint = new List<SpriteRenderer> { body };
			car.carFront = child("Front", 1.5f, 0);
			var back = child("Back", -1.5f, 0);
			back.SetActive(false);
			car.carBack = back;
			car.carSmoke = child("Smoke", -2, -0.5f).AddComponent<ParticleSystem>();
			car.engineSound = Clip("engine");
			car.withoutEngingeSound = Clip("drive");
			car.startEngine = Clip("start engine");
			car.sellSound = Clip("sell");
			car.minScaleDifference = 0.2f;

			p.seat = slot("Seat", 0.5f, 0.3f, TagName.SittingArea);
			car.frontSittingContainer = p.seat;
			p.scannerSocket = slot("ScannerSocket", -0.8f, 0.5f, TagName.ScannerSocket);
			p.blackClipSlot = slot("BlackClipSlot", 1.4f, 0.4f, TagName.BlackClip);
			p.redClipSlot = slot("RedClipSlot", 1.7f, 0.4f, TagName.RedClip);

			// The rim template the tyres get back on ResetRim; parked far off the pick layer.
			p.rimPrefab = Rim(name + " RimPrefab", new Vector3(-1000, -1000, 0)).gameObject;
			p.rimPrefab.layer = 0;
			p.rimPrefab.SetActive(true);

			p.leftTireSlot = slot("LeftTireSlot", -1.3f, -0.7f, TagName.TireSlot);
			p.rightTireSlot = slot("RightTireSlot", 1.3f, -0.7f, TagName.TireSlot);
			p.leftTire = Tire(name + " LeftTire", at(-1.3f, -0.7f), p.leftTireSlot.transform, p.rimPrefab);
			p.rightTire = Tire(name + " RightTire", at(1.3f, -0.7f), p.rightTireSlot.transform, p.rimPrefab);
			foreach (var tire in new[] { p.leftTire, p.rightTire })
			{
				var pc = tire.GetComponent<PickController>();
				pc.targetContainers.Add(p.leftTireSlot);
				pc.disableMove = true;
				tire.GetComponent<BoxCollider2D>().enabled = false;
				tire.gameObject.SetActive(true);
			}
			car.leftTierCon = p.leftTireSlot;
			car.rightTierCon = p.rightTireSlot;
			foreach (var side in new[] { "LeftTireMud", "RightTireMud" })
			{
				var mud = child(side, side == "LeftTireMud" ? -1.3f : 1.3f, -0.7f);
				for (int i = 0; i < 2; i++)
					Look(Obj(side + " " + i, mud.transform.position, mud.transform), "mud", 4).gameObject.SetActive(true);
				mud.SetActive(false);
				if (side == "LeftTireMud") car.leftTierMud = mud.transform; else car.rightTierMud = mud.transform;
			}

			// Gas: the tank is always there; the hole's cover is tapped open, its funnel slot sits on the defect.
			p.gasDefect = Defect(name + " GasDefect", at(-1.6f, 0.5f), t);
			p.gasDefect.gameObject.AddComponent<GasDefectController>();
			p.gasFunnelSlot = Slot(name + " GasFunnelSlot", at(-1.6f, 0.2f), TagName.GasFunnel, p.gasDefect.transform);
			p.gasFunnelSlot.DoNotAcceptAnything = true;
			p.gasFunnelSlot.gameObject.SetActive(true);
			p.gasDefect.gameObject.SetActive(true);
			var hole = Item(name + " GasHole", at(-1.6f, 0.2f), t, 8);
			hole.disableMove = true;
			hole.GetComponent<BoxCollider2D>().size = new Vector2(0.4f, 0.4f);
			p.gasHole = hole.gameObject.AddComponent<GasHole>();
			p.gasHole.coverSr = hole.GetComponent<SpriteRenderer>();
			p.gasHole.openSprite = MakeSprite("gas hole open");
			p.gasHole.openSound = Clip("gas open");
			p.gasHole.closeSound = Clip("gas close");
			Slot(name + " GasHoleSlot", at(-1.6f, 0.2f), TagName.GasHole, hole.transform);
			hole.gameObject.SetActive(true);
			car.gasDefect = p.gasDefect;

			p.scratchDefect = Defect(name + " ScratchDefect", at(0.8f, 0), t);
			var scratch = Obj(name + " Scratch", at(0.8f, 0), p.scratchDefect.transform);
			scratch.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.4f);
			p.scratch = scratch.AddComponent<Scratch>();
			scratch.SetActive(true);
			car.scratchDefect = p.scratchDefect;

			p.oilDefect = Defect(name + " OilDefect", at(1.2f, 0.5f), t);
			p.oilFunnelSlot = Slot(name + " OilFunnelSlot", at(1.2f, 0.2f), TagName.OilFunnel, p.oilDefect.transform);
			p.oilFunnelSlot.gameObject.SetActive(true);
			car.oilDefect = p.oilDefect;

			p.electronicDefect = Defect(name + " ElectronicDefect", at(1.5f, 0.6f), t, false);
			var light = Obj(name + " ElectronicLight", at(1.5f, 0.6f), p.electronicDefect.transform);
			Look(light, "electronic light", 20);
			p.electronicLight = light.AddComponent<ElectronicDefect>();
			light.SetActive(true);
			car.electronicDefect = p.electronicDefect;

			p.dirtDefect = Defect(name + " DirtDefect", position, t);
			p.dirtDefect.gameObject.AddComponent<DirtController>();
			car.dirtDefect = p.dirtDefect;
			p.flatWheels = Defect(name + " FlatWheels", at(0, -0.5f), t);
			car.flatWheels = p.flatWheels;
			car.Defects = new List<GameObject> { p.scratchDefect.gameObject, p.oilDefect.gameObject, p.electronicDefect.gameObject };

			// Body sticker: look and slot (closed until the car is bought).
			var stickerArea = child("StickerArea", 0, -0.2f);
			Look(Obj(name + " StickerLook", at(0, -0.2f), stickerArea.transform), "no sticker", 9).gameObject.SetActive(true);
			p.stickerSlot = Slot(name + " StickerSlot", at(0, -0.2f), TagName.CarSticker, stickerArea.transform);
			p.stickerSlot.gameObject.SetActive(true);
			stickerArea.SetActive(false);
			p.stickers = stickerArea.AddComponent<StickerController>();
			stickerArea.SetActive(true);

			// Door: tapped open and shut; its sticker look and slot.
			var door = Item(name + " Door", at(0.8f, 0.3f), t, 7);
			door.disableMove = true;
			door.GetComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.6f);
			p.door = door.gameObject.AddComponent<CarDoor>();
			p.door.doorSr = door.GetComponent<SpriteRenderer>();
			p.door.openSprite = MakeSprite("door open");
			p.door.stickerSr = Look(Obj(name + " DoorSticker", at(0.8f, 0.3f), door.transform), "no door sticker", 8);
			p.door.stickerSr.sprite = null;
			p.door.stickerSr.gameObject.SetActive(true);
			p.doorStickerSlot = Slot(name + " DoorStickerSlot", at(0.8f, 0.3f), TagName.CarSticker, door.transform);
			p.doorStickerSlot.gameObject.SetActive(true);
			door.gameObject.SetActive(true);

			if (CarManager.Instance != null)
				CarManager.Instance.cars.Add(car);
			return p;
		}

		/// <summary>A garage-type car slot on the road (MoveCar): its own collider and, as child 0, the
		/// CarSlot container (both on the car-slot layer), tied to door and to the room's car socket.</summary>
		protected static MoveCar CarSlotOnRoad(string name, Vector3 position, Scene.Type room, ToggleAnimation door,
			PolygonCollider2D road, Container roomSocket)
		{
			var go = Obj(name, position, road.transform.parent);
			go.layer = CarSlotLayer;
			go.AddComponent<BoxCollider2D>().size = new Vector2(5, 2);
			var con = Slot(name + " Slot", position, TagName.CarSlot, go.transform);
			con.gameObject.layer = CarSlotLayer;
			con.GetComponent<BoxCollider2D>().size = new Vector2(5, 2);
			con.gameObject.SetActive(true);
			var move = go.AddComponent<MoveCar>();
			move.carSlotScene = room;
			move.carSlotContainer = roomSocket;
			move.toggleAnimation = door;
			move.road = road;
			return move;
		}

		/// <summary>The garage car lifter: a toggle button at buttonPos whose child is the garage car socket
		/// (CarSlot container) at socketPos, so what stands in the socket is on the lifter.</summary>
		protected static ToggleAnimation Lifter(Vector3 buttonPos, Vector3 socketPos, out Container socket)
		{
			var lifter = Toggle("CarLifter", buttonPos);
			socket = Slot("GarageCarSocket", socketPos, TagName.CarSlot, lifter.transform);
			socket.GetComponent<BoxCollider2D>().enabled = false;
			socket.gameObject.SetActive(true);
			return lifter;
		}

		/// <summary>Parks a car, woken but before its first frame, in the garage socket as MoveCar does on entering the garage (no longer
		/// drivable, rim slots open), its tyres pointing at the lifter and socket as the scene sets them.</summary>
		protected static void ParkInGarage(CarParts p, Container socket, ToggleAnimation lifter)
		{
			p.pc.isCar = false;
			socket.Receive(p.pc);
			foreach (var tire in new[] { p.leftTire, p.rightTire })
			{
				tire.carLifterToggle = lifter;
				tire.carSocket = socket.transform;
				tire.rimContainer.GetComponent<Container>().DoNotAcceptAnything = false;
			}
		}

		/// <summary>Drives a car along the road as a player would: press on the body, move the mouse there
		/// slowly, hold until the car has caught up, release.</summary>
		protected static void DriveCar(CarTest car, Vector3 to, int frames = 60, int holdFrames = 90)
		{
			Press(car.transform.position);
			DragTo(to, frames);
			for (int i = 0; i < holdFrames; i++)
				Host.Step();
			Release();
		}
	}
}
