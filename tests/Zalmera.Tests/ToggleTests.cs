/*
 * A single test of CustomToggleAnimation on a cabinet door: two taps, checking after each one the
 * closed flag, the animator state, which sound is playing, and that the door has not moved. Source
 * finds the AudioSource the SoundManager holds for a named clip.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Zalmera;

namespace Zalmera.Tests
{
	public class ToggleTests : SceneTest
	{
		[Fact]
		public void TapToggleFlipsAndFlipsBack()
		{
			Managers(Clip("door open"), Clip("door close"));
			var door = Item("Cabinet door", new Vector3(1, 1, 0));
			door.disableMove = true;
			var toggle = door.gameObject.AddComponent<CustomToggleAnimation>();
			// The state names built here must match AnimatinName1 and AnimatinName2, or the IsName
			// checks cannot pass.
			Anim(door.gameObject, "Closed", 1, "Open", 1, "Close", 1);
			toggle.AnimatinName1 = "Open";
			toggle.AnimatinName2 = "Close";
			toggle.sound1 = Clip("door open");
			toggle.sound2 = Clip("door close");
			Wake(door);
			Host.Step();
			var openSound = Source("door open");
			var closeSound = Source("door close");

			// From the start state, one tap sets closed to false, enters Open and plays the open
			// sound.
			Tap(new Vector3(1, 1, 0));

			Assert.False(toggle.closed);
			Assert.True(toggle.Anim.GetCurrentAnimatorStateInfo(0).IsName("Open"));
			Assert.True(openSound.isPlaying);

			Tap(new Vector3(1, 1, 0));

			Assert.True(toggle.closed);
			Assert.True(toggle.Anim.GetCurrentAnimatorStateInfo(0).IsName("Close"));
			// The second tap stops the open sound as well as starting the close sound.
			Assert.False(openSound.isPlaying);
			Assert.True(closeSound.isPlaying);
			// The door's position is still the one it was created at after both taps.
			Assert.Equal(new Vector3(1, 1, 0), door.transform.position);
		}

		/// <summary>
		/// Single fails if the named clip is on no source, or on more than one, under the
		/// SoundManager.
		/// </summary>
		static AudioSource Source(string clipName)
		{
			return SoundManager.Instance.GetComponentsInChildren<AudioSource>().Single(s => s.clip != null && s.clip.name == clipName);
		}
	}
}
