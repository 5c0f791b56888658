/*
 * Checks moving between rooms. Build makes the managers, the rooms with garage music and a Garage
 * button at (0, -3), records each OnLoadScene in loaded, and runs a first frame. Tests then tap,
 * hover or call ScreenManager directly and read the camera's x, the selected scene and the
 * visibility reports. The expected x values follow from the room edges and HalfWidth, about 8.889.
 */
using UnityEngine;
using Xunit;

namespace Zalmera.Tests
{
	public class NavigationTests : SceneTest
	{
		ScreenManager screens;
		ButtonGoToScene garageButton;
		/// <summary>
		/// Stays null until OnLoadScene fires, so null means no scene was loaded.
		/// </summary>
		Scene.Type? loaded;

		// The managers, the two rooms, and a button to the Garage at (0, -3) in the main menu; the first frame has run.
		void Build()
		{
			var music = Clip("garage_music", 2);
			Managers(music);
			screens = Rooms(music);
			var pc = Button("Garage button", new Vector3(0, -3, 0));
			garageButton = pc.gameObject.AddComponent<ButtonGoToScene>();
			garageButton.GoToScene = Scene.Type.Garage;
			EventsManager.Instance.OnLoadScene += s => loaded = s;
			Wake(pc);
			Host.Step();
		}

		float CameraX { get { return camera.transform.position.x; } }
		// Half the view: orthographic size 5 on the default 1920 x 1080 screen.
		const float HalfWidth = 5f * 1920 / 1080;

		[Fact]
		public void TapOnRoomButtonShowsThatRoom()
		{
			Build();

			Tap(new Vector3(0, -3, 0));

			// The garage view is centred at x 40.
			Assert.Equal(40, CameraX, 3);
			Assert.Equal(Scene.Type.Garage, screens.SelectedScene);
			Assert.Equal(Scene.Type.Garage, loaded);
			Assert.True(IsPlaying("garage_music"));
		}

		[Fact]
		public void OpenMenuOrPanelSwallowsTheTap()
		{
			Build();
			var canvas = MenuCanvas.Instance;

			canvas.menu.SetActive(true);
			Tap(new Vector3(0, -3, 0));
			// An open menu swallows the tap outright.
			Assert.Null(loaded);

			canvas.menu.SetActive(false);
			canvas.panels[0].SetActive(true);
			// With a panel open, the first tap only closes the panel; the next one reaches the
			// button.
			Tap(new Vector3(0, -3, 0));
			Assert.Null(loaded);
			Assert.False(canvas.panels[0].activeSelf);

			Tap(new Vector3(0, -3, 0));
			Assert.Equal(Scene.Type.Garage, loaded);
		}

		[Fact]
		public void HoverOfPointEightSecondsWhileDraggingPressesTheButton()
		{
			Build();
			var car = Wake(Item("Car", new Vector3(-5, 0, 0)));
			Host.Step();
			// The game calls Over each frame while a held car is over the button.
			Press(car.transform.position);
			// TopMost being the car shows the press picked it up, the dragging state in which Over
			// is called.
			Assert.Same(car, InputManager.Instance.TopMost);

			// Forty-two frames of hover stay short of the 0.8 s, and eight more cross it.
			for (int i = 0; i < 42; i++) { garageButton.Over(); Host.Step(); }
			Assert.Null(loaded);
			for (int i = 0; i < 8; i++) { garageButton.Over(); Host.Step(); }
			Assert.Equal(Scene.Type.Garage, loaded);
		}

		[Fact]
		public void ViewStaysWithinTheRoom()
		{
			Build();
			// The navigator at the left edge would show past the main menu's right end.
			screens.GoToScene(Scene.Type.MainMenu, 0);
			// The main menu's right end is at x 10, so the view centre stops at 10 - 8.889 =
			// 1.111.
			Assert.Equal(10 - HalfWidth, CameraX, 3);

			screens.GoToScene(Scene.Type.Garage, 0.5f);
			// The finger at the left edge passes +right: the view moves left, down to the room's Left.
			screens.ScreenScroll(Vector3.right);
			// One scroll call moves the view one unit, from 40 to 39.
			Assert.Equal(39, CameraX, 3);
			for (int i = 0; i < 30; i++) screens.ScreenScroll(Vector3.right);
			// Thirty more calls would reach 9, but the view stops at the garage's left edge 20
			// plus HalfWidth, 28.889. Sixty calls the other way stop at 60 - 8.889 = 51.111.
			Assert.Equal(20 + HalfWidth, CameraX, 3);
			for (int i = 0; i < 60; i++) screens.ScreenScroll(-Vector3.right);
			Assert.Equal(60 - HalfWidth, CameraX, 3);
		}

		[Fact]
		public void ParallaxLayersFollowTheTilt()
		{
			var layers = new[] { Obj("Far"), Obj("Mid"), Obj("Near") };
			var root = Obj("Background");
			foreach (var l in layers) { l.transform.SetParent(root.transform); l.SetActive(true); }
			root.AddComponent<Paralex>().layers = layers;
			Wake(root);

			// After 3 s of full tilt right the layers sit at 0, 0.2 and 0.4, each 0.2 further
			// along in list order.
			Host.SetAcceleration(new Vector3(1, 0, 0));
			Host.Seconds(3);
			Assert.Equal(new[] { 0f, 0.2f, 0.4f }, System.Array.ConvertAll(layers, l => (float)System.Math.Round(l.transform.localPosition.x, 3)));

			// A slight tilt left still moves Near to -0.2.
			Host.SetAcceleration(new Vector3(-0.05f, 0, 0));
			Host.Seconds(3);
			Assert.Equal(-0.2f, layers[2].transform.localPosition.x, 3);
		}

		[Fact]
		public void LeavingTheRoomReportsInvisibleAfterOneSecond()
		{
			Build();
			var tool = Obj("Garage tool", new Vector3(40, 0, 0));
			Look(tool);
			var vis = tool.AddComponent<Visibiliti>();
			var reports = new System.Collections.Generic.List<bool>();
			vis.OnVisibility += reports.Add;
			Wake(tool);
			Host.Step();
			// There is no report while the tool is off screen at start.
			Assert.Empty(reports);

			screens.GoToScene(Scene.Type.Garage, 0.5f);
			Host.Step();
			Assert.Equal(new[] { true }, reports);

			// Back within the second: no invisible report.
			screens.GoToScene(Scene.Type.MainMenu, 0.5f);
			Host.Seconds(0.5f);
			screens.GoToScene(Scene.Type.Garage, 0.5f);
			Host.Seconds(2);
			// A return within the second adds a second true report and no false one.
			Assert.Equal(new[] { true, true }, reports);

			screens.GoToScene(Scene.Type.MainMenu, 0.5f);
			Host.Seconds(0.9f);
			// isVisible is already false at 0.9 s, but the false report waits until a full second
			// has passed.
			Assert.False(vis.isVisible);
			Assert.Equal(2, reports.Count);
			Host.Seconds(0.2f);
			Assert.Equal(new[] { true, true, false }, reports);
		}

		[Fact]
		public void RoadButtonWithGoToPositionShowsTheRoadAtItsOwnSpot()
		{
			Managers();
			var rooms = Rooms(Scene.Type.MainMenu, Scene.Type.Road);   // the road from 60 to 140, navigator at 100
			var canvas = Obj("Canvas").AddComponent<MenuCanvas>();
			canvas.menu = Obj("Menu");
			Wake(canvas);
			var pc = Button("Road button", new Vector3(0, -3, 0));
			pc.gameObject.AddComponent<ButtonGoToScene>().GoToScene = Scene.Type.Road;
			// GoToPosition replaces the road's navigator at 100, so the view centres on 120.
			pc.gameObject.AddComponent<GoToPosition>().navigatorPosition = new Vector3(120, 0, 0);
			Wake(pc);
			Host.Step();

			Tap(new Vector3(0, -3, 0));
			Assert.Equal(Scene.Type.Road, rooms.SelectedScene);
			Assert.Equal(120, CameraX, 3);
		}
	}
}
