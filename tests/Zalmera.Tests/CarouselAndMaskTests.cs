/*
 * Tests for two dress-up pieces: ClothArea's doll carousel, driven by taps on its arrow items, and
 * GarageMask, which swaps an item's sprite according to the slot it sits in. Xs rounds the doll x
 * positions to three decimals so they can be compared with exact expected arrays.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Zalmera;

namespace Zalmera.Tests
{
	public class CarouselAndMaskTests : SceneTest
	{
		static readonly Vector3 left = new Vector3(-6, 3, 0), right = new Vector3(6, 3, 0);

		[Fact]
		public void DollsSlideInTheCarousel()
		{
			Managers();
			var area = Obj("Cloth area", new Vector3(1, 0, 0)).AddComponent<ClothArea>();
			// All four dolls start off-screen at x 20. After the first update the carousel at x 1
			// puts doll 0 at 1 and its neighbours 3.8 to either side, at 4.8 and -2.8, while doll
			// 2 stays at 20.
			area.dolls = Enumerable.Range(0, 4).Select(i => Obj("Doll " + i, new Vector3(20, -1, 0))).ToArray();
			foreach (var doll in area.dolls)
				Look(doll);
			area.leftArrow = Item("Left arrow", left);
			area.rightArrow = Item("Right arrow", right);
			area.leftArrow.disableMove = area.rightArrow.disableMove = true;
			Wake(area); Wake(area.leftArrow); Wake(area.rightArrow);
			Host.Step();

			Assert.Equal(new[] { 1f, 4.8f, 20f, -2.8f }, Xs(area));
			Assert.Equal(new[] { true, false, false, false }, area.dolls.Select(d => d.activeSelf));

			Tap(right);
			Host.Seconds(0.2f);
			// Mid-slide the next doll is on its way in, its neighbours in view, and the arrows are blocked.
			Assert.InRange(area.dolls[1].transform.position.x, 1.5f, 4.5f);
			Assert.Equal(new[] { true, true, true, false }, area.dolls.Select(d => d.activeSelf));
			// The left tap comes mid-slide and is expected to be ignored, so the slide to doll 1
			// finishes.
			Tap(left);
			Host.Seconds(0.5f);

			Assert.Equal(1, area.currentDoll);
			Assert.Equal(new[] { -2.8f, 1f, 4.8f, -2.8f }, Xs(area));
			Assert.Equal(new[] { false, true, false, false }, area.dolls.Select(d => d.activeSelf));

			// Two left taps from doll 1 reach doll 0 and then wrap around to doll 3.
			Tap(left);
			Host.Seconds(0.6f);
			Tap(left);
			Host.Seconds(0.6f);

			// Left of the first doll comes the last.
			Assert.Equal(3, area.currentDoll);
			Assert.Equal(new[] { 4.8f, 4.8f, -2.8f, 1f }, Xs(area));
			Assert.All(area.dolls, d => Assert.Equal(-1f, d.transform.position.y));
			Assert.Equal(new[] { false, false, false, true }, area.dolls.Select(d => d.activeSelf));
		}

		static float[] Xs(ClothArea area)
		{
			// Rounding removes float drift from the slide, so values such as 4.8 compare exactly.
			return area.dolls.Select(d => (float)System.Math.Round(d.transform.position.x, 3)).ToArray();
		}

		[Fact]
		public void MaskShowsItsOnMouthLookOnlyInTheMouth()
		{
			Managers();
			var mouth = Slot("Mouth", new Vector3(0, 3, 0), TagName.CharMouth);
			var hand = Slot("Hand", new Vector3(3, 3, 0), TagName.CharHandR);
			var mask = Item("Mask", new Vector3(-3, 0, 0));
			// The sprite the mask starts with, expected back once it leaves the mouth.
			var onGround = mask.GetComponent<SpriteRenderer>().sprite;
			var garageMask = mask.gameObject.AddComponent<GarageMask>();
			garageMask.onMouthSprite = MakeSprite("mask on mouth");
			mask.targetContainers.Add(mouth);
			mask.targetContainers.Add(hand);
			Wake(mouth); Wake(hand); Wake(mask);
			Host.Step();

			DragAndDrop(new Vector3(-3, 0, 0), mouth.transform.position);
			Assert.Same(mouth.transform, mask.transform.parent);
			Assert.Same(garageMask.onMouthSprite, mask.GetComponent<SpriteRenderer>().sprite);

			DragAndDrop(mouth.transform.position, hand.transform.position);
			Assert.Same(hand.transform, mask.transform.parent);
			Assert.Same(onGround, mask.GetComponent<SpriteRenderer>().sprite);
		}
	}
}
