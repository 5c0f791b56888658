/*
 * Tests fixing a garage car's electronic defect. The scanner dropped into the car's socket lists
 * the car's defects. The charger's two clips must both be in their slots before the defect counts
 * as fixed and its light stops blinking. One step after the fix, the scanner's list no longer
 * holds that defect.
 */
using UnityEngine;
using Xunit;

namespace Zalmera.Tests
{
	public class ElectronicsTests : SceneTest
	{
		[Fact]
		public void ChargerClipsOnTheCarFixTheBlinkingDefectAndTheScannerDropsIt()
		{
			Managers();
			Floor();
			var p = GarageCar(Vector3.zero, c => c.electronicDefect);
			var charger = Charger(new Vector3(-4, 2, 0), p.blackClipSlot, p.redClipSlot);
			var scanner = Scanner(new Vector3(4, 3, 0), p.scannerSocket);
			Wake(charger); Wake(scanner);
			Host.Step();
			var light = p.electronicLight.GetComponent<SpriteRenderer>();
			var black = charger.transform.Find("Black clip");
			var red = charger.transform.Find("Red clip");

			DragAndDrop(scanner.transform.position, p.scannerSocket.transform.position);
			Assert.Contains(p.electronicDefect, scanner.defects);
			Assert.Contains(p.gasDefect, scanner.defects);
			Assert.DoesNotContain(p.oilDefect, scanner.defects);

			// One clip is not enough: the light keeps blinking.
			DragAndDrop(black.position, p.blackClipSlot.transform.position);
			// The clip is parented to its slot, yet the defect stays unfixed.
			Assert.Same(p.blackClipSlot.transform, black.parent);
			Assert.True(Blinks(light));
			Assert.False(p.electronicDefect.defectFixed);

			DragAndDrop(red.position, p.redClipSlot.transform.position);
			Assert.True(p.electronicDefect.defectFixed);
			Assert.True(p.electronicLight.isFixed);
			Assert.False(Blinks(light));
			Assert.False(light.enabled);
			// One more step passes before the scanner drops the fixed defect from its list.
			Host.Step();
			Assert.DoesNotContain(p.electronicDefect, scanner.defects);
			Assert.Contains(p.gasDefect, scanner.defects);
		}

		/// <summary>Whether the light is seen both on and off within two seconds.</summary>
		static bool Blinks(SpriteRenderer light)
		{
			// Steps 120 times, noting whether the light was ever on and ever off. The result is
			// true only when both were seen.
			bool on = false, off = false;
			for (int i = 0; i < 120; i++)
			{
				Host.Step();
				on |= light.enabled;
				off |= !light.enabled;
			}
			return on && off;
		}
	}
}
