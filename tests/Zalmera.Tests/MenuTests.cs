/*
 * Checks the timed menus and the gift unwrap by calling event and panel methods directly, stepping
 * host time and reading the animator's isVisible flag, object activity and sound. HeartsMenu
 * builds an inactive object with an idle animator and UIHeartsMenu, wakes it and runs one frame so
 * it is ready before any event is raised.
 */
using UnityEngine;
using UnityEngine.Events;
using Xunit;

namespace Zalmera.Tests
{
	public class MenuTests : SceneTest
	{
		Animator HeartsMenu()
		{
			var go = Obj("Hearts menu");
			var anim = Anim(go, "Idle", 1);
			go.AddComponent<UIHeartsMenu>();
			Wake(go);
			Host.Step();
			return anim;
		}

		[Fact]
		public void HeartsMenuOpensOnRequestAndClosesThreeSecondsLater()
		{
			Managers();
			var anim = HeartsMenu();

			EventsManager.Instance.OnShowHeartsMenu();
			Assert.True(anim.GetBool("isVisible"));
			// The menu is visible at 2.9 s and hidden by 3.1 s, so it closes about 3 s after it
			// opens.
			Host.Seconds(2.9f);
			Assert.True(anim.GetBool("isVisible"));
			Host.Seconds(0.2f);
			Assert.False(anim.GetBool("isVisible"));
		}

		[Fact]
		public void GiftTapTogglesHeartsMenuAndMainMenuHidesIt()
		{
			Managers();
			var screens = Rooms();
			var anim = HeartsMenu();

			EventsManager.Instance.OnClickGiftBox();
			Assert.True(anim.GetBool("isVisible"));
			Host.Seconds(1);
			// A second gift tap one second later hides it at once, and no late close or reopen
			// shows up in the next 4 s.
			EventsManager.Instance.OnClickGiftBox();
			Assert.False(anim.GetBool("isVisible"));
			Host.Seconds(4);
			Assert.False(anim.GetBool("isVisible"));

			// The main menu shrinks the hearts menu to scale zero, and going back to the garage
			// restores scale one.
			screens.GoToScene(Scene.Type.MainMenu, 0.5f);
			Assert.Equal(Vector3.zero, anim.transform.localScale);
			screens.GoToScene(Scene.Type.Garage, 0.5f);
			Assert.Equal(Vector3.one, anim.transform.localScale);
		}

		[Fact]
		public void CharactersPanelAutoHidesFiveSecondsAfterTheLastDrag()
		{
			var go = Obj("Characters panel");
			var panel = go.AddComponent<UICharactersPanel>();
			panel.anim = Anim(go, "hide", 0.5f, "show", 0.5f);
			panel.Camera = Obj("Panel camera", default(Vector3), go.transform).transform;
			panel.Camera.gameObject.SetActive(true);
			panel.onShow = new UnityEvent();
			panel.onHide = new UnityEvent();
			int shown = 0, hidden = 0;
			panel.onShow.AddListener(() => shown++);
			panel.onHide.AddListener(() => hidden++);
			Wake(go);
			Host.Step();
			// The panel camera starts off and is on only while the panel shows.
			Assert.False(panel.Camera.gameObject.activeSelf);

			panel.ShowOrHide();
			Host.Seconds(1);
			Assert.True(panel.anim.GetBool("isVisible"));
			Assert.True(panel.Camera.gameObject.activeSelf);
			Assert.Equal(1, shown);

			// The drag at 4 s restarts the countdown: the panel is still visible 4.9 s after it,
			// hidden by 5.1 s, with one hide event.
			Host.Seconds(3);
			panel.Drag();
			Host.Seconds(4.9f);
			Assert.True(panel.anim.GetBool("isVisible"));
			Host.Seconds(0.2f);
			Assert.False(panel.anim.GetBool("isVisible"));
			Assert.False(panel.Camera.gameObject.activeSelf);
			Assert.Equal(1, hidden);
		}

		[Fact]
		public void HoldingAGiftStillUnwrapsTheObjectInside()
		{
			Managers(Clip("unwrap_gift"));
			Floor(-4);
			var toy = Item("Toy", new Vector3(10, 0, 0));
			var gift = Item("Gift", new Vector3(0, 0, 0)).gameObject.AddComponent<WrappedGift>();
			gift.original = toy.gameObject;
			bool landed = false;
			toy.OnHitGround += c => landed = true;
			Wake(gift);
			Host.Step();

			// A held press unwraps after about 1.5 s; at 1.3 s the toy is still inactive.
			Press(new Vector3(0, 0, 0));
			Host.Seconds(1.3f);
			Assert.False(toy.gameObject.activeSelf);
			Host.Seconds(0.2f);
			Host.Step();

			// The toy appears at the gift's x of 0 though it was built at x 10, and input stays
			// enabled.
			Assert.True(toy.gameObject.activeSelf);
			Assert.Equal(0, toy.transform.position.x, 3);
			Assert.False(gift.gameObject.activeSelf);
			Assert.True(IsPlaying("unwrap_gift"));
			Assert.False(InputManager.Instance.Disable);

			// Once released, the toy falls and OnHitGround fires on the floor.
			Release();
			Host.Seconds(2);
			Assert.True(landed);
		}
	}
}
