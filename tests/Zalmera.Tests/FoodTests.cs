/*
 * Tests coffee, cookie and gum play. A tapped coffee machine brews three servings into its pot.
 * The pot held over a cup pours one serving, and the cup held at a mouth is drunk empty. A cookie
 * box refuses cookies and spawning while its cover is on, and is full again once a cookie goes
 * back. Gum in a hand does nothing, but in a mouth it blows a bubble of its own colour that ends
 * after a while or when the gum is taken out.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Zalmera.Tests
{
	public class FoodTests : SceneTest
	{
		[Fact]
		public void MachineFillsThePotThePotFillsACupAndACharacterDrinksIt()
		{
			var brewing = Clip("brewing", 5);
			Managers(brewing, Clip("sip"));
			Floor();
			var machine = Item("Coffee machine", Vector3.zero);
			// The machine cannot be dragged, only tapped.
			machine.disableMove = true;
			var fill = machine.gameObject.AddComponent<FillCoffeeCan>();
			fill.sound = brewing;
			fill.redButton = Look(Obj("Red button", new Vector3(0, 0.3f, 0), machine.transform));
			var potSlot = Slot("Pot slot", new Vector3(2, 0, 0), TagName.Coffee, machine.transform);
			var pot = Item("Pot", new Vector3(2, 0, 0), potSlot.transform);
			pot.targetContainers.Add(potSlot);
			var can = pot.gameObject.AddComponent<GasMartCoffeeCan>();
			can.coffee = Look(Obj("Coffee", new Vector3(2, 0, 0), pot.transform));
			// Held at (5, 1), the pot's offset of (0, -1) points at (5, 0), where the cup is.
			can.offset = new Vector2(0, -1);
			can.layerMask = LayerMask.GetMask("L_PICK");

			var cup = Item("Cup", new Vector3(5, 0, 0));
			var coffeeCup = cup.gameObject.AddComponent<CoffeeCup>();
			coffeeCup.fullCup = Look(Obj("Coffee in cup", new Vector3(5, 0, 0), cup.transform));
			coffeeCup.fullCup.color = new Color(1, 1, 1, 0);
			coffeeCup.psWithoutCap = Obj("Steam", new Vector3(5, 0, 0), cup.transform).AddComponent<ParticleSystem>();
			coffeeCup.psWithCap = Obj("Steam through cap", new Vector3(5, 0, 0), cup.transform).AddComponent<ParticleSystem>();
			Slot("Cap slot", new Vector3(5, 0.3f, 0), TagName.CoffeeCapCup, cup.transform);
			// The cup's offset of (0, 1) from the drag point (8, -1) reaches the mouth at (8, 0).
			coffeeCup.offset = new Vector2(0, 1);
			coffeeCup.layerMask = LayerMask.GetMask("Default");
			coffeeCup.sound = Clip("sip");
			var mouth = Slot("Mouth", new Vector3(8, 0, 0), TagName.CharMouth);
			WakeTree(machine.gameObject); WakeTree(cup.gameObject); Wake(mouth);
			Host.Step();
			// Single requires exactly one sound source playing the brewing clip.
			AudioSource machineSound = SoundManager.Instance.GetComponentsInChildren<AudioSource>().Single(s => s.clip == brewing);

			Tap(Vector3.zero);
			// While brewing, the button is hidden and the machine cannot be tapped again.
			Assert.False(fill.redButton.enabled);
			Assert.False(machine.GetComponent<BoxCollider2D>().enabled);
			Assert.True(machineSound.isPlaying);
			Host.Seconds(1.1f);
			// After 1.1 s brewing has ended, with three servings in the pot and the controls back
			// on.
			Assert.Equal(3, can.coffeInt);
			Assert.True(can.coffee.enabled);
			Assert.True(fill.redButton.enabled);
			Assert.True(machine.GetComponent<BoxCollider2D>().enabled && pot.GetComponent<BoxCollider2D>().enabled);
			Assert.False(machineSound.isPlaying);

			// The pot held over the cup pours one serving, and the cup fills over a second.
			Press(new Vector3(2, 0, 0));
			DragTo(new Vector3(5, 1, 0));
			Host.Seconds(1.5f);
			DragTo(new Vector3(2, 0, 0));
			Release();
			Assert.Same(potSlot.transform, pot.transform.parent);
			// Returned to its slot, the pot holds one serving less.
			Assert.Equal(2, can.coffeInt);
			Assert.True(coffeeCup.isFilled);
			// The cup's coffee goes from transparent to opaque once filled.
			Assert.Equal(1f, coffeeCup.fullCup.color.a);

			Press(new Vector3(5, 0, 0));
			DragTo(new Vector3(8, -1, 0));
			Host.Seconds(0.6f);
			Release();
			Assert.False(coffeeCup.isFilled);
			// After 0.6 s at the mouth the cup is drunk and its coffee is transparent again.
			Assert.Equal(0f, coffeeCup.fullCup.color.a);
		}

		[Fact]
		public void CookieBoxRefusesCookiesWhileItsCoverIsOn()
		{
			var input = Managers();
			Floor();
			var box = Obj("Cookie box").AddComponent<CookieBox>();
			box.boxCoverCon = Slot("Cover slot", new Vector3(0, 1, 0), TagName.CookieBoxCoverm, box.transform);
			box.cookieCon = Slot("Cookie slot", Vector3.zero, TagName.Cookie, box.transform);
			box.cookieCon.AcceptMultipleObj = true;
			// The cookie slot starts refusing everything, since all six cookies are still in the
			// box.
			box.cookieCon.DoNotAcceptAnything = true;
			var cookiePrefab = Item("Cookie", Vector3.zero);
			cookiePrefab.gameObject.AddComponent<Cookie>();
			cookiePrefab.gameObject.AddComponent<FoodElement>();
			cookiePrefab.targetContainers.Add(box.cookieCon);
			var spawner = Spawner("Cookies", Vector3.zero, box.transform, Prefab(cookiePrefab));
			spawner.generateInHand = true;
			spawner.nrOfSpawns = 6;
			box.spawnerBc2d = spawner.gameObject.AddComponent<BoxCollider2D>();
			var shown = new SpriteRenderer[6];
			// Six cookie sprites in the box, one per spawn.
			for (int i = 0; i < 6; i++)
				shown[i] = Look(Obj("Cookie in box " + i, Vector3.zero, spawner.transform));
			var cover = Item("Cover", new Vector3(-3, 0, 0));
			cover.targetContainers.Add(box.boxCoverCon);
			WakeTree(box.gameObject); Wake(cover);
			Host.Step();

			// A cookie comes out in the hand and is dropped on the floor.
			Press(Vector3.zero);
			var cookie = input.TopMost;
			DragTo(new Vector3(4, 0, 0));
			Release();
			Host.Seconds(2);
			Assert.Null(cookie.transform.parent);
			Assert.True(cookie.GetComponent<SpriteRenderer>().enabled);
			// Taking one cookie hides the last of the six in-box sprites.
			Assert.Equal(new[] { true, true, true, true, true, false }, shown.Select(r => r.enabled));

			// Covered: the cookie is refused and none can be taken.
			DragAndDrop(new Vector3(-3, 0, 0), new Vector3(0, 1, 0));
			DragAndDrop(cookie.transform.position, Vector3.zero);
			Assert.Null(cookie.transform.parent);
			Tap(new Vector3(0, 0.2f, 0));
			// The tap spawns nothing, so the count stays at 5.
			Assert.Equal(5, spawner.nrOfSpawns);

			// Uncovered: it goes back, the box is full and refuses more.
			DragAndDrop(new Vector3(0, 1, 0), new Vector3(-3, 0, 0));
			Host.Seconds(2);
			DragAndDrop(cookie.transform.position, Vector3.zero);
			Assert.Same(box.cookieCon.transform, cookie.transform.parent);
			Assert.All(shown, r => Assert.True(r.enabled));
			// With the sixth cookie back the box refuses again, and the spawn count returns to 6.
			Assert.True(box.cookieCon.DoNotAcceptAnything);
			Assert.Equal(6, spawner.nrOfSpawns);
		}

		[Fact]
		public void GumBlowsABubbleOfItsOwnColourOnlyInTheMouth()
		{
			Managers(Clip("blow", 5), Clip("pop"));
			var head = Obj("Head", new Vector3(0, 3, 0));
			head.AddComponent<OverriderSortOrder>().sortingOrder = 5;
			// Hand and mouth slots under a head carrying a sort order override of 5.
			var hand = Slot("Hand", new Vector3(3, 3, 0), TagName.CharHandR, head.transform);
			var mouthSlot = Slot("Mouth", new Vector3(0, 3, 0), TagName.CharMouth, head.transform);
			var mouth = mouthSlot.gameObject.AddComponent<Mouth>();
			mouth.blowingSound = Clip("blow");
			mouth.popSound = Clip("pop");
			// One bubble prefab per colour. The mouth should spawn the one matching the gum.
			mouth.gumBubbles = new[] { Gum.BubbleColor.Pink, Gum.BubbleColor.Blue, Gum.BubbleColor.Green }.Select(colour => {
				var bubble = Obj(colour + " bubble");
				Look(bubble);
				bubble.AddComponent<GumBubble>().bubbleColor = colour;
				return Prefab(bubble.transform).gameObject;
			}).ToArray();
			var gum = Item("Gum", new Vector3(-3, 0, 0));
			gum.gameObject.AddComponent<Gum>().bubbleColor = Gum.BubbleColor.Blue;
			gum.targetContainers.Add(hand);
			gum.targetContainers.Add(mouthSlot);
			WakeTree(head); Wake(gum);
			Host.Step();

			DragAndDrop(new Vector3(-3, 0, 0), new Vector3(3, 3, 0));
			Assert.Same(hand.transform, gum.transform.parent);
			// In the hand the gum neither chews nor makes a bubble.
			Assert.False(mouth.isChewing);
			Assert.Empty(head.GetComponentsInChildren<GumBubble>());

			DragAndDrop(new Vector3(3, 3, 0), new Vector3(0, 3, 0));
			Assert.True(mouth.isChewing);
			Assert.Equal(Gum.BubbleColor.Blue, head.GetComponentsInChildren<GumBubble>().Single().bubbleColor);
			// After 3.2 s the blow has ended and its bubble is gone.
			Host.Seconds(3.2f);
			Assert.False(mouth.isChewing);
			Assert.Empty(head.GetComponentsInChildren<GumBubble>());

			// Taken out mid-blow, it stops at once and its bubble goes.
			DragAndDrop(new Vector3(0, 3, 0), new Vector3(3, 3, 0));
			DragAndDrop(new Vector3(3, 3, 0), new Vector3(0, 3, 0));
			// 1.7 s into a new blow the mouth is still chewing.
			Host.Seconds(1.7f);
			Assert.True(mouth.isChewing);
			DragAndDrop(new Vector3(0, 3, 0), new Vector3(3, 3, 0));
			Assert.False(mouth.isChewing);
			Assert.Empty(head.GetComponentsInChildren<GumBubble>());
		}
	}
}
