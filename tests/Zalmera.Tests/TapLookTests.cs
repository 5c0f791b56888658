/*
 * Tests for three tap-driven components and a sprite audit, each set up through the SceneTest
 * helpers. The first test builds a picture that swaps between two sprites, a light switch that
 * shows two dark overlays, plays a sound and holds back a door's animation, and a button with a
 * pressed sprite. It then taps or presses each object in turn and checks sprites, enabled flags,
 * the sound and the animator state. The order of taps matters: the door is tapped once while the
 * room is dark and once after the light is back. The second test checks which renderers
 * FindEmptySprites gathers into its list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Zalmera;

namespace Zalmera.Tests
{
	public class TapLookTests : SceneTest
	{
		/// <summary>
		/// Each object has its own point, and the taps below reach objects only through these
		/// positions.
		/// </summary>
		static readonly Vector3 picturePos = new Vector3(-4, 2, 0), switchPos = new Vector3(0, 2, 0),
			doorPos = new Vector3(4, 2, 0), buttonPos = new Vector3(-4, -2, 0);

		[Fact]
		public void EachTapFlipsTheLookOrAnimationAsTheFileSays()
		{
			Managers(Clip("switch"));
			var picture = Item("Picture", picturePos);
			picture.disableMove = true;
			var changeSprite = picture.gameObject.AddComponent<OnClickChangeSprite>();
			changeSprite.srToChange = picture.GetComponent<SpriteRenderer>();
			changeSprite.newSprite = MakeSprite("picture turned");
			// Captured before any tap, so the second tap can be checked to bring back this exact
			// sprite instance.
			var pictureLook = changeSprite.srToChange.sprite;

			// A light switch that darkens the room; while it is dark the door does not animate.
			var lightSwitch = Item("Light switch", switchPos);
			lightSwitch.disableMove = true;
			var dark = lightSwitch.GetComponent<SpriteRenderer>();
			// The overlay starts hidden; the first tap on the switch must enable it.
			dark.enabled = false;
			var secondaryDark = Look(Obj("Secondary dark", Vector3.zero));
			secondaryDark.enabled = false;
			var door = Toggle("Door", doorPos);
			var disableEnable = lightSwitch.gameObject.AddComponent<OnClickDisableEnable>();
			disableEnable.secondaryDark = secondaryDark;
			// The door toggle is handed to the switch; while it is dark, a tap on the door is
			// checked not to start its Open animation.
			disableEnable.ta = door;
			disableEnable.switchSound = Clip("switch");

			var button = Item("Button", buttonPos);
			button.disableMove = true;
			var buttonSr = button.GetComponent<SpriteRenderer>();
			var upLook = buttonSr.sprite;
			var changeOnDown = button.gameObject.AddComponent<ChangeSpriteOnMouseDown>();
			changeOnDown.onDownSprite = MakeSprite("button down");

			// Secondary dark has no parent among these objects, so it needs its own Wake before
			// the first step.
			Wake(picture); Wake(lightSwitch); Wake(door); Wake(button); Wake(secondaryDark);
			Host.Step();
			var doorAnim = door.GetComponent<Animator>();

			// The first tap shows newSprite and the second restores the original, so the picture
			// alternates between exactly two looks.
			Tap(picturePos);
			Assert.Same(changeSprite.newSprite, changeSprite.srToChange.sprite);
			Tap(picturePos);
			Assert.Same(pictureLook, changeSprite.srToChange.sprite);

			Tap(switchPos);
			Assert.True(dark.enabled);
			Assert.True(secondaryDark.enabled);
			// Single throws if no AudioSource, or more than one, under the SoundManager holds a
			// clip named "switch".
			Assert.True(SoundManager.Instance.GetComponentsInChildren<AudioSource>().Single(s => s.clip != null && s.clip.name == "switch").isPlaying);
			// In the dark the door's flag still flips (closed goes false), but the animator does
			// not enter Open.
			Tap(doorPos);
			Assert.False(door.closed);
			Assert.False(doorAnim.GetCurrentAnimatorStateInfo(0).IsName("Open"));
			Tap(switchPos);
			Assert.False(dark.enabled);
			Assert.False(secondaryDark.enabled);
			// With the light back, the next tap flips closed back to true and this time the
			// animator does enter Close.
			Tap(doorPos);
			Assert.True(door.closed);
			Assert.True(doorAnim.GetCurrentAnimatorStateInfo(0).IsName("Close"));

			// Shown pressed from the start until the first release.
			Assert.Same(changeOnDown.onDownSprite, buttonSr.sprite);
			Press(buttonPos);
			Assert.Same(changeOnDown.onDownSprite, buttonSr.sprite);
			// Release brings back upLook, the sprite captured before the component first ran.
			Release();
			Assert.Same(upLook, buttonSr.sprite);
			Press(buttonPos);
			Assert.Same(changeOnDown.onDownSprite, buttonSr.sprite);
			Release();
			Assert.Same(upLook, buttonSr.sprite);
			// A look set by another script is left alone.
			var other = buttonSr.sprite = MakeSprite("other");
			// Tap presses and releases here; neither step replaces the sprite another script set.
			Tap(buttonPos);
			Assert.Same(other, buttonSr.sprite);
		}

		[Fact]
		public void FindEmptySpritesListsTheActiveRenderersWithoutASprite()
		{
			// The root's own renderer has no sprite, so it counts as empty and comes first in the
			// expected list.
			var root = Obj("Room");
			var own = root.AddComponent<SpriteRenderer>();
			var finder = root.AddComponent<FindEmptySprites>();
			// This preset entry is missing from the result, so the list is rebuilt rather than
			// added to.
			finder.sr = new List<SpriteRenderer> { Look(Obj("Set in inspector")) };
			Look(Obj("Has a sprite", Vector3.zero, root.transform)).gameObject.SetActive(true);
			var empty = Obj("Empty", Vector3.zero, root.transform).AddComponent<SpriteRenderer>();
			empty.gameObject.SetActive(true);
			// Never set active (Obj leaves objects inactive), so its empty renderer is left out.
			Obj("Hidden empty", Vector3.zero, root.transform).AddComponent<SpriteRenderer>();
			Wake(root);
			Host.Step();

			// Expected: the root's renderer, then the active empty child; the child that has a
			// sprite and the hidden child are both excluded.
			Assert.Equal(new[] { own, empty }, finder.sr);
		}
	}
}
