/*
 * Tests for the car-wash room. Station builds the whole room and fills the fields that the test
 * methods then read. Five ControlPanelModes buttons are wired to the machines in the order soap,
 * sprinkle, scrub, sprinkle and dry, and odd stages sit on the bottom. The tests select a stage,
 * press start and let simulated seconds pass. They then check the WashController stage count, the
 * car's particle effects, the soap and water levels, redirtying in a puddle, and the look the car
 * has when it comes back into the room.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Zalmera.Tests
{
	public class CarWashTests : SceneTest
	{
		/// <summary>
		/// Every state in the panel's animator lasts this long.
		/// </summary>
		const float AnimLength = 0.5f;
		static readonly Vector3 StartButton = new Vector3(6, -3.5f, 0);

		/// <summary>
		/// Station sets these fields. xUnit makes a new instance for each test, so they never carry
		/// over between tests.
		/// </summary>
		CarTest car;
		WashController wash;
		/// <summary>
		/// Indexed by stage minus one, so buttons[1] is stage 2.
		/// </summary>
		ControlPanelModes[] buttons = new ControlPanelModes[5];
		SoapMachine soapMachine;
		Container soapHolder;
		CarWashSoap soap;

		/// <summary>
		/// Stages 1 to 5 give x -4, -2, 0, 2 and 4 on the row at y -3.5, all left of the start
		/// button at x 6.
		/// </summary>
		static Vector3 ButtonAt(int stage) => new Vector3(-6 + 2 * stage, -3.5f, 0);

		/// <summary>
		/// The car-wash room: a car in the wash socket, the soap, sprinkle, scrubber and drying machines, and the
		/// panel (the start button) whose five stage buttons run soap, sprinkle, scrub, sprinkle, dry.
		/// The soap is in its holder, or beside the machine when soapInHolder is false.
		/// </summary>
		void Station(bool dirty, int soapDoses = 5, bool soapInHolder = true)
		{
			Managers();
			EnterRoom(Scene.Type.CarWashRoom);
			var root = Obj("Car wash");
			var socket = Slot("Wash socket", Vector3.zero, TagName.CarSlot, root.transform).transform;
			car = WashCar(Vector3.zero, socket, dirty);
			wash = car.GetComponent<WashController>();
			car.withoutEngingeSound = Clip("drive");   // the car's road sound and smoke
			car.carSmoke = Particles(Obj("Smoke", Vector3.zero, car.transform));

			var soapGo = Obj("Soap machine", new Vector3(-7, 3, 0), root.transform);
			soapMachine = soapGo.AddComponent<SoapMachine>();
			soapMachine.carSocket = socket;
			// Five meter sprites match the default of five doses, and the refill test expects all
			// of them enabled again.
			soapMachine.soapMeterSprites = new SpriteRenderer[5];
			for (int i = 0; i < 5; i++)
				soapMachine.soapMeterSprites[i] = Look(Obj("Meter " + i, soapGo.transform.position, soapGo.transform));
			soapMachine.greenLight = Look(Obj("Green light", soapGo.transform.position, soapGo.transform));
			soapMachine.soapBar = Look(Obj("Soap bar", soapGo.transform.position, soapGo.transform));
			soapMachine.bubbleEffects = new[] { Particles(Obj("Bubbles", soapGo.transform.position, soapGo.transform)) };
			soapHolder = Slot("Soap holder", new Vector3(-7, 1.5f, 0), TagName.SoapSlot, soapGo.transform);
			// When the soap is not in its holder it lies at (-4, 3) with no parent, so it is woken
			// on its own at the end.
			var soapItem = Item("Soap", soapInHolder ? soapHolder.transform.position : new Vector3(-4, 3, 0), soapInHolder ? soapHolder.transform : null);
			soapItem.targetContainers.Add(soapHolder);
			soap = soapItem.gameObject.AddComponent<CarWashSoap>();
			soap.emptySoapSprite = MakeSprite("empty soap");
			soap.barColor = MakeSprite("bar");
			soap.bigBarColor = MakeSprite("big bar");
			soap.remainingColorNr = soapDoses;

			var sprinkleGo = Obj("Sprinkle machine", new Vector3(0, 4, 0), root.transform);
			var sprinkler = sprinkleGo.AddComponent<SprinkleMachine>();
			sprinkler.carSocket = socket;
			sprinkler.waterEffects = new[] { Particles(Obj("Nozzles", sprinkleGo.transform.position, sprinkleGo.transform)) };
			// The spray test reads this transform's local y; each level the tank drops lowers it
			// by 0.495.
			sprinkler.waterLevel = Obj("Water level", sprinkleGo.transform.position, sprinkleGo.transform).transform;
			var handle = Item("Handle", new Vector3(3, 4, 0), sprinkleGo.transform);
			handle.disableMove = true;
			Obj("Handle bar", handle.transform.position, handle.transform);
			sprinkler.waterMachineHandle = handle;

			var scrubGo = Obj("Scrubber", new Vector3(0, 2.5f, 0), root.transform);
			var scrubber = scrubGo.AddComponent<ScrubberMachine>();
			scrubber.carSocket = socket;
			scrubber.frontLeftScrubber = Look(Obj("Front left", scrubGo.transform.position, scrubGo.transform));
			scrubber.frontRightScrubber = Look(Obj("Front right", scrubGo.transform.position, scrubGo.transform));
			scrubber.backLeftScrubber = Look(Obj("Back left", scrubGo.transform.position, scrubGo.transform));
			scrubber.backRightScrubber = Look(Obj("Back right", scrubGo.transform.position, scrubGo.transform));
			scrubber.circleScrubber = new[] { Obj("Round brush", scrubGo.transform.position, scrubGo.transform).AddComponent<RotationOfCircleScrubber>() };

			var dryGo = Obj("Drying machine", new Vector3(0, 3.5f, 0), root.transform);
			dryGo.AddComponent<DryingMachine>().carSocket = socket;
			Particles(Obj("Wind", dryGo.transform.position, dryGo.transform));

			var panelGo = Obj("Start button", StartButton, root.transform);
			panelGo.layer = LayerMask.NameToLayer("L_PICK");
			Look(panelGo, "start");
			panelGo.AddComponent<BoxCollider2D>();
			panelGo.AddComponent<PickController>().disableMove = true;
			// The animator list alternates state name and length: four cover states, then
			// Activate, Deactivate and Start for each stage, 19 states in all.
			var states = new List<object> { "FloorCoverOpen", AnimLength, "FloorCoverClose", AnimLength, "CeilingCoverOpen", AnimLength, "CeilingCoverClose", AnimLength };
			for (int n = 1; n <= 5; n++)
				states.AddRange(new object[] { "Activate" + n, AnimLength, "Deactivate" + n, AnimLength, "Start" + n, AnimLength });
			Anim(panelGo, states.ToArray());
			var panel = panelGo.AddComponent<ControlPanel>();
			panel.floorCoverSprite = Look(Obj("Floor cover", StartButton, panelGo.transform));
			panel.redButton = Look(Obj("Red button", StartButton, panelGo.transform));
			panel.toggleButton = Obj("Toggle button", StartButton, panelGo.transform).transform;
			panel.streetCarSocket = Obj("Street car socket", new Vector3(0, -8, 0), root.transform).transform;
			panel.carSocket = socket;
			panel.activateSound = Clip("activate");
			panel.deActivateSound = Clip("deactivate");

			// The sprinkle machine is listed twice, so stages 2 and 4 drive the same machine.
			GameObject[] machines = { soapGo, sprinkleGo, scrubGo, sprinkleGo, dryGo };
			for (int n = 1; n <= 5; n++)
			{
				var b = Obj("Stage " + n, ButtonAt(n), panelGo.transform);
				b.layer = LayerMask.NameToLayer("L_PICK");
				Look(b, "button", 1);
				// An 0.8 square collider centred on the button, hit by a tap at ButtonAt.
				b.AddComponent<PolygonCollider2D>().points = new[] { new Vector2(-0.4f, -0.4f), new Vector2(0.4f, -0.4f), new Vector2(0.4f, 0.4f), new Vector2(-0.4f, 0.4f) };
				b.AddComponent<PickController>().disableMove = true;
				var mode = buttons[n - 1] = b.AddComponent<ControlPanelModes>();
				mode.stageNr = n;
				mode.machineToActivate = machines[n - 1];
				// Stages 1, 3 and 5 are bottom machines.
				mode.onBottom = n % 2 == 1;
				mode.activateAnimationName = "Activate" + n;
				mode.deactivateAnimationName = "Deactivate" + n;
				mode.startAnimationName = "Start" + n;
			}
			// The car gets the stage-3 button, the one whose machine is the scrubber.
			car.scrubberMachine = buttons[2];

			ShowChildren(root.transform);
			// Runs after ShowChildren, so the dirt defect shows only when the car is dirty.
			car.dirtDefect.gameObject.SetActive(dirty);
			Wake(root);
			// A soap lying outside the holder is not under root, so waking root does not wake it.
			if (!soapInHolder)
				Wake(soapItem);
			Host.Step();
		}

		static void Select(int stage)
		{
			Tap(ButtonAt(stage));
			// Waits 2 simulated seconds after the tap before the next input.
			Host.Seconds(2);
		}

		/// <summary>
		/// Callers pass a shorter wait when they must read state before a machine's timer runs out.
		/// </summary>
		static void PressStart(float wait = 6)
		{
			Tap(StartButton);
			Host.Seconds(wait);
		}

		[Fact]
		public void StartPressesRunTheStagesInOrderAndLeaveTheCarCleanAndSparkling()
		{
			Station(dirty: true);
			// Dirt groups 0 and 1 keep their mud in two halves of three sprites.
			var secondHalves = new Transform[2];
			// In groups 0 and 1, the group's first child is moved into Half 0 three times, which
			// moves its first three children, and Half 1 gets three new active mud sprites. The
			// group must already have at least three children.
			for (int g = 0; g < 2; g++)
			{
				var group = car.dirtDefect.GetComponent<DirtController>().dirtGroups[g];
				var halves = new[] { Obj("Half 0", group.position, group), Obj("Half 1", group.position, group) };
				for (int s = 0; s < 3; s++)
				{
					group.GetChild(0).SetParent(halves[0].transform);
					Look(Obj("Mud " + s, group.position, halves[1].transform), "mud").gameObject.SetActive(true);
				}
				ShowChildren(group);
				secondHalves[g] = halves[1].transform;
			}
			// The chain starts at stage 1, and each later start press runs the next stage.
			Select(1);

			PressStart();
			Assert.Equal(1, wash.washingStageCount);
			Assert.True(car.soapIsOn);
			Assert.True(Playing(car.soapEffects));
			Assert.True(buttons[1].active);   // the panel moved on to the next stage

			PressStart();
			Assert.Equal(2, wash.washingStageCount);
			// After stage 2 the first mud sprite of each second half is hidden, while the dirt
			// defect itself stays until stage 4.
			Assert.All(secondHalves, half => Assert.False(half.GetChild(0).gameObject.activeSelf));   // the first pass
			Assert.False(Playing(car.soapEffects));
			Assert.True(Playing(car.waterEffects));
			Assert.False(car.soapIsOn);

			PressStart();
			Assert.Equal(3, wash.washingStageCount);
			Assert.True(car.dirtDefect.gameObject.activeSelf);

			PressStart();
			Assert.Equal(4, wash.washingStageCount);
			Assert.False(car.dirtDefect.gameObject.activeSelf);   // the third cleaning pass took the mud off

			PressStart();
			Assert.Equal(5, wash.washingStageCount);
			Assert.False(Playing(car.waterEffects));
			Assert.True(Playing(car.sparkleEffects));
			Assert.All(buttons, b => Assert.False(b.active));   // the chain ended

			Host.Seconds(6);
			Assert.False(Playing(car.sparkleEffects));   // the sparkles end 10 s after the dryer
		}

		[Fact]
		public void SpraysCloseTogetherLowerTheTankALevelEachAndKeepTheHandleLocked()
		{
			Station(dirty: false);
			// buttons[1] is stage 2, the sprinkle machine.
			var sprinkler = buttons[1].machineToActivate.GetComponent<SprinkleMachine>();
			float full = sprinkler.waterLevel.localPosition.y;

			// Two sprays 2 s apart, with the handle tapped while the second still runs.
			sprinkler.StartPlayWaterEffects();   // as the panel's start does
			Host.Seconds(2);
			sprinkler.StartPlayWaterEffects();
			Host.Seconds(3.5f);   // the first spray is over, the second still runs
			Tap(new Vector3(3, 4, 0));   // the refill handle
			Host.Seconds(5);

			// The tank ends two levels down at 3, with its y two steps of 0.495 below full, so the
			// handle tap while spraying is expected not to refill it.
			Assert.Equal(3, sprinkler.currentWaterLevel);
			Assert.Equal(full - 2 * 0.495f, sprinkler.waterLevel.localPosition.y, 3);
		}

		[Fact]
		public void SoapRunsOutAfterItsDosesAndRefills()
		{
			// With one dose and the soap beside the machine, the holder starts empty.
			Station(dirty: false, soapDoses: 1, soapInHolder: false);
			DragAndDrop(new Vector3(-4, 3, 0), soapHolder.transform.position);
			// Dropping a one-dose soap into the holder puts the machine in state 1, with one meter
			// sprite lit.
			Assert.Equal(1, soapMachine.currentState);
			Assert.Single(soapMachine.soapMeterSprites, sr => sr.enabled);

			Select(1);
			PressStart(5);   // the last dose
			Assert.Equal(0, soapMachine.currentState);
			Assert.All(soapMachine.soapMeterSprites, sr => Assert.False(sr.enabled));
			Assert.Equal("empty soap", soap.GetComponent<SpriteRenderer>().sprite.name);

			// Stages 2 to 5 are run to the end of the chain so that stage 1 can be selected again.
			for (int stage = 2; stage <= 5; stage++)
				PressStart(5);
			Select(1);
			PressStart(1);
			Assert.False(car.soapIsOn);   // no soap: the soap stage is refused

			Host.Seconds(3);   // 30 s after it ran out
			Assert.Equal(5, soapMachine.currentState);
			Assert.All(soapMachine.soapMeterSprites, sr => Assert.True(sr.enabled));
			Assert.NotEqual("empty soap", soap.GetComponent<SpriteRenderer>().sprite.name);
			PressStart(1);
			Assert.True(car.soapIsOn);
		}

		[Fact]
		public void RedirtiedCarStartsTheWashOver()
		{
			// The puddle sits on the L_OBS layer, and the car's obstacle mask is set to that layer
			// so it detects the 6-wide box under it at y -2.
			Managers(Clip("splash"));
			var car = WashCar(Vector3.zero);
			car.layerMaskForObs = LayerMask.GetMask("L_OBS");
			car.GetComponent<WashController>().washingStageCount = 3;   // left partway through a wash
			var puddle = Obj("Mud puddle", new Vector3(0, -2, 0));
			puddle.layer = LayerMask.NameToLayer("L_OBS");
			puddle.AddComponent<BoxCollider2D>().size = new Vector2(6, 1);
			puddle.AddComponent<MakeDirt>().sound = Clip("splash");
			var splash = Particles(Obj("Splash", puddle.transform.position, puddle.transform));
			ShowChildren(puddle.transform);
			Wake(car); Wake(puddle);
			Host.Step();

			car.rotateRims = true;   // the car rolls, as after a release on the road
			Host.Seconds(1);

			Assert.True(splash.isPlaying);
			Assert.True(car.dirtDefect.gameObject.activeSelf);
			// Hitting the puddle redirties the car and resets its wash progress from 3 to 0.
			Assert.Equal(0, car.GetComponent<WashController>().washingStageCount);
		}

		[Theory]
		[InlineData(0, false, false, false)]
		[InlineData(1, true, false, false)]
		[InlineData(3, false, true, false)]   // soap, sprinkle, scrub: the scrubber leaves the water on
		[InlineData(5, false, false, true)]
		public void CarBackInTheWashRoomGetsTheLookItsLastStageLeft(int stage, bool soap, bool water, bool sparkles)
		{
			Station(dirty: false);
			var socket = car.transform.parent.GetComponent<Container>();
			// The scrubber animation name matches stage 3's Start state in the panel's animator.
			car.scrubberAnimationName = "Start3";
			wash.washingStageCount = stage;
			var road = Road();
			var door = Toggle("Car wash door", new Vector3(26, 7, 0));
			var entrance = CarSlotOnRoad("Car wash entrance", new Vector3(26, 4, 0), Scene.Type.CarWashRoom, door, road, socket);
			Wake(door); Wake(entrance);
			Host.Step();
			// Out on the road and driven into the car wash entrance, as CarTest leaves it.
			entrance.GetComponentInChildren<Container>().Receive(car.GetComponent<PickController>());
			// It left the wash showing every effect; the look it comes back with is its stage's alone.
			foreach (var ps in car.GetComponentsInChildren<ParticleSystem>())
				ps.Play();
			Host.Seconds(1);

			ScreenManager.Instance.GoToScene(Scene.Type.CarWashRoom, 0.5f);
			// Entering the room puts the car back into the wash socket it came from.
			Assert.Same(socket.transform, car.transform.parent);
			Assert.Equal(soap, car.soapIsOn);
			Assert.Equal(soap, Playing(car.soapEffects));
			Assert.Equal(water, Playing(car.waterEffects));
			Assert.Equal(sparkles, Playing(car.sparkleEffects));

			Host.Seconds(31, 0.1f);   // the water and the sparkles end on the machines' timers
			Assert.False(Playing(car.waterEffects));
			Assert.False(Playing(car.sparkleEffects));
			// Unlike water and sparkles, the soap look lasts past the timers and stays as the
			// stage left it.
			Assert.Equal(soap, Playing(car.soapEffects));
		}
	}
}
