/*
 * Checks SoundManager's Init and Play and two tappable sound props, using the clips passed to
 * Managers and finding sources by clip name with Source and IsPlaying. A source made by Init sits
 * under the given transform and stays silent until Play. The radio's sound follows
 * ToggleAnimation's closed state. The light switch swaps its light and its clip on each tap.
 */
using UnityEngine;
using Xunit;

namespace Zalmera.Tests
{
	public class SoundTests : SceneTest
	{
		[Fact]
		public void InitAndPlayDriveTheNamedClip()
		{
			Managers(Clip("engine", 1), Clip("horn", 0.5f));
			var car = Obj("Car");
			Wake(car);

			// Source finds this source under car, which Init was given, and it does not play until
			// engine.Play.
			var engine = SoundManager.Instance.Init(SoundManager.SoundType.Effect, "engine", 0.7f, true, car.transform, true);
			var source = Source("engine", car.transform);
			Assert.False(source.isPlaying);
			engine.Play();
			Assert.True(source.isPlaying);
			engine.Stop();
			Assert.False(source.isPlaying);

			// Play is given no parent here, and the clip is found under SoundManager, where
			// IsPlaying looks by default.
			SoundManager.Instance.Play(SoundManager.SoundType.Effect, "horn", 0.5f);
			Assert.True(IsPlaying("horn"));
		}

		[Fact]
		public void RadioPlaysOnSoundThenLoopWhenClosedAndStopsWhenOpened()
		{
			Managers(Clip("radio_on", 1), Clip("radio_loop", 2));
			var pc = Button("Radio", new Vector3(2, 0, 0));
			Anim(pc.gameObject, "open", 0.5f, "close", 0.5f);
			var toggle = pc.gameObject.AddComponent<ToggleAnimation>();
			toggle.AnimatinName1 = "open";
			toggle.AnimatinName2 = "close";
			var radio = pc.gameObject.AddComponent<Radio>();
			// The radio gets the same clip instances that were registered with Managers, in the
			// order they were passed.
			radio.onSound = SoundManager.Instance.clips[0];
			radio.loopSound = SoundManager.Instance.clips[1];
			Wake(pc);
			Host.Step();

			Tap(new Vector3(2, 0, 0));      // opened: silent
			Assert.False(toggle.closed);
			Assert.False(IsPlaying("radio_on", radio) || IsPlaying("radio_loop", radio));

			Tap(new Vector3(2, 0, 0));      // closed: on-sound, then the loop
			Assert.True(IsPlaying("radio_on", radio));
			Assert.False(IsPlaying("radio_loop", radio));
			// By 1.1 s the on-sound has ended and the loop has taken over; five seconds later the
			// loop is still running.
			Host.Seconds(1.1f);
			Assert.False(IsPlaying("radio_on", radio));
			Assert.True(IsPlaying("radio_loop", radio));
			Host.Seconds(5);
			Assert.True(IsPlaying("radio_loop", radio));

			Tap(new Vector3(2, 0, 0));      // opened: stops
			Assert.False(IsPlaying("radio_loop", radio));

			// Opened again during the on-sound: the loop never comes in.
			Tap(new Vector3(2, 0, 0));
			// Closing, then opening half a second later and waiting two more seconds, covers the
			// point where the loop would have begun.
			Host.Seconds(0.5f);
			Tap(new Vector3(2, 0, 0));
			Host.Seconds(2);
			Assert.False(IsPlaying("radio_on", radio) || IsPlaying("radio_loop", radio));
		}

		[Fact]
		public void LightSwitchFlipsItsLightAndSound()
		{
			Managers(Clip("switch_on", 0.2f), Clip("switch_off", 0.2f));
			var go = Obj("Switch", new Vector3(-2, 0, 0));
			go.layer = LayerMask.NameToLayer("L_PICK");
			go.AddComponent<BoxCollider2D>();
			go.AddComponent<PickController>().disableMove = true;
			var sw = go.AddComponent<LightSwitch>();
			sw.onSound = SoundManager.Instance.clips[0];
			sw.offSound = SoundManager.Instance.clips[1];
			var light = Look(Obj("Light", new Vector3(-2, 2, 0), go.transform));
			light.gameObject.SetActive(true);
			light.enabled = false;
			Wake(go);
			Host.Step();

			Tap(new Vector3(-2, 0, 0));
			// The light's object was set active beforehand, so the switch state shows only in the
			// renderer's enabled flag.
			Assert.True(light.enabled);
			Assert.True(IsPlaying("switch_on"));

			Host.Seconds(0.5f);
			// The off tap comes half a second later, and it must also stop the on clip, not just
			// start the off clip.
			Tap(new Vector3(-2, 0, 0));
			Assert.False(light.enabled);
			Assert.True(IsPlaying("switch_off"));
			Assert.False(IsPlaying("switch_on"));
		}
	}
}
