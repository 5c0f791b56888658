/*
 * Drives shop and garage props through presses, drags and taps on the SceneTest host and checks
 * what each one does to its sprites, colliders, transforms, sounds and parent. Every test sets up
 * managers, builds its objects and slots, wakes them and steps the host once before the first
 * input. The trolley test adds a shop room to those from Rooms and follows the scene switch and
 * the camera. The other tests stay in one place and move items between slots and the floor.
 */
using UnityEngine;
using Xunit;

namespace Zalmera.Tests
{
	public class ShopItemsTests : SceneTest
	{
		/// <summary>A pickable whose look is a child renderer, as books and notes hold it.</summary>
		static PickController WithChildLook(string name, Vector3 position, Sprite look, Transform parent)
		{
			var go = Obj(name, position, parent);
			go.layer = LayerMask.NameToLayer("L_PICK");
			go.AddComponent<BoxCollider2D>();
			go.AddComponent<Rigidbody2D>().isKinematic = true;
			// The sprite sits on a child object rather than on the pickable, so the tests reach it
			// with GetComponentInChildren.
			Look(Obj(name + " look", position, go.transform)).sprite = look;
			return go.AddComponent<PickController>();
		}

		[Fact]
		public void TrolleyRollsFromTheShopIntoTheGarageAndBack()
		{
			Managers(Clip("trolley"));
			var screens = Rooms();
			// The shop spans 70 to 110 with its navigator at 80, to the right of the garage's 20
			// to 60 from Rooms.
			screens.Scenes.Add(new Scene {
				currentScene = Scene.Type.AutoSupply,
				Left = Obj("Shop left", new Vector3(70, 0, 0)).transform,
				Right = Obj("Shop right", new Vector3(110, 0, 0)).transform,
				Navigator = Obj("Shop navigator", new Vector3(80, 0, 0)).transform,
			});
			var trolleyPc = Button("Trolley", new Vector3(80, -3, 0));
			var trolley = trolleyPc.gameObject.AddComponent<Trolley>();
			trolley.autoSupplyCurtain = Toggle("Shop curtain", new Vector3(71, 3, 0));
			trolley.garageCurtain = Toggle("Garage curtain", new Vector3(49, 3, 0));
			// The trolley moves within 72 to 88 in the shop and 32 to 48 in the garage; the
			// curtains stand at 71 and 49, just outside those ranges.
			trolley.autoSupplyLimits = new Vector2(72, 88);
			trolley.garageLimits = new Vector2(32, 48);
			trolley.draggingSound = Clip("trolley");
			Wake(trolley); Wake(trolley.autoSupplyCurtain); Wake(trolley.garageCurtain);
			Host.Step();
			// Starting in the shop means the first drag leaves through the shop's left side.
			screens.GoToScene(Scene.Type.AutoSupply, 0.5f);

			// Pulled to the shop's left edge, it goes through the open curtains into the garage.
			Press(new Vector3(80, -3, 0));
			// The pass between rooms needs both curtains open; the test only checks that they are,
			// it does not open them.
			Assert.False(trolley.autoSupplyCurtain.closed || trolley.garageCurtain.closed);
			Aim(new Vector3(70, -3, 0));
			Host.Frames(4);
			// IsPlaying searches only under the trolley, so this is the trolley's own drag sound,
			// heard four frames into the drag.
			Assert.True(IsPlaying("trolley", trolley));
			Host.Frames(20);
			Release();
			Assert.True(trolley.inGarage && !trolley.inAutoSupply);
			// Both expected x values lie 1.5 inside the far end of the limits entered: 48 − 1.5 =
			// 46.5 here and 72 + 1.5 = 73.5 later.
			Assert.Equal(46.5f, trolley.transform.position.x, 3);
			Assert.Equal(Scene.Type.Garage, screens.SelectedScene);
			// The camera stands at the garage navigator, 40, where Rooms places it.
			Assert.Equal(40f, Camera.main.transform.position.x, 3);
			Assert.False(IsPlaying("trolley", trolley));

			// Pushed towards the garage's right edge and let go, it rolls on back into the shop.
			Press(new Vector3(46.5f, -3, 0));
			// A one-unit push is enough; right after release the trolley is still in the garage
			// and reaches the shop within the next two seconds.
			DragTo(new Vector3(47.5f, -3, 0));
			Release();
			Assert.True(trolley.inGarage);
			Host.Seconds(2);
			Assert.True(trolley.inAutoSupply && !trolley.inGarage);
			Assert.Equal(73.5f, trolley.transform.position.x, 3);
			Assert.Equal(Scene.Type.AutoSupply, screens.SelectedScene);
			Assert.False(IsPlaying("trolley", trolley));
		}

		[Fact]
		public void BooksAndNotesShowTheirLookInHandsOnTheBoardAndOnTheFloor()
		{
			Managers(Clip("page"));
			Floor();
			var hand = Slot("Right hand", new Vector3(0, 2, 0), TagName.CharHandR);
			var shelf = Slot("Shelf", new Vector3(4, 2, 0), TagName.Magazin);
			var board = Slot("Cork board", new Vector3(8, 2, 0), TagName.CorkBoard);
			// The book has three looks: closed on the shelf, opened in a hand, lying on the floor.
			Sprite closed = MakeSprite("closed"), opened = MakeSprite("opened"), lying = MakeSprite("lying");
			var book = WithChildLook("Book", new Vector3(4, 2, 0), closed, shelf.transform).gameObject.AddComponent<Book>();
			book.openedState = opened; book.onGroundState = lying;
			// The collider width follows where the book is: 2 in a hand, 1 on the floor.
			book.smallBoxColliderXSize = 1; book.bigBoxColliderXSize = 2;
			book.sr = book.GetComponentInChildren<SpriteRenderer>();
			book.sound = Clip("page");
			var magazine = WithChildLook("Magazine", new Vector3(-4, 0, 0), closed, null).gameObject.AddComponent<Book>();
			// The magazine has no opened sprite; its open renderer starts hidden, so only the
			// closed look shows.
			magazine.openSr = Look(Obj("Open magazine", new Vector3(-4, 0, 0), magazine.transform));
			magazine.openSr.enabled = false;
			magazine.sr = magazine.GetComponentInChildren<SpriteRenderer>();
			Sprite onBoard = MakeSprite("pinned"), onGround = MakeSprite("fallen");
			var note = WithChildLook("Note", new Vector3(8, 2, 0), onBoard, board.transform).gameObject.AddComponent<BoardNote>();
			note.onGround = onGround; note.onGroundSize = new Vector2(1, 0.2f); note.onBoardSize = new Vector2(1, 1);
			// All three items list the hand, the shelf and the board as targets.
			foreach (var pc in new[] { book.GetComponent<PickController>(), magazine.GetComponent<PickController>(), note.GetComponent<PickController>() })
				pc.targetContainers.AddRange(new[] { hand, shelf, board });
			// The book is woken through the shelf and the note through the board, whose children
			// they are; the magazine has no parent and is woken on its own.
			WakeTree(hand.gameObject); WakeTree(shelf.gameObject); WakeTree(board.gameObject); WakeTree(magazine.gameObject);
			Host.Step();
			var bookBox = book.GetComponent<BoxCollider2D>();

			// From the shelf at (4, 2) into the right hand at (0, 2).
			DragAndDrop(new Vector3(4, 2, 0), new Vector3(0, 2, 0));
			Assert.Same(opened, book.sr.sprite);
			Assert.Equal(2f, bookBox.size.x);
			Assert.True(IsPlaying("page"));
			// (2, 0) is no slot's position, so the book lies on the floor: lying sprite, look
			// lowered to −0.48, collider back to width 1.
			DragAndDrop(new Vector3(0, 2, 0), new Vector3(2, 0, 0));
			Assert.Same(lying, book.sr.sprite);
			Assert.Equal(-0.48f, book.sr.transform.localPosition.y, 3);
			Assert.Equal(1f, bookBox.size.x);
			Host.Seconds(1);
			// It is picked up from wherever it came to rest, hence book.transform.position rather
			// than the drop point.
			DragAndDrop(book.transform.position, new Vector3(4, 2, 0));
			Assert.Same(shelf.transform, book.transform.parent);
			Assert.Same(closed, book.sr.sprite);
			// Back on the shelf every change is undone, the look's offset included.
			Assert.Equal(0f, book.sr.transform.localPosition.y);

			// A magazine without an opened sprite shows its open renderer instead, and lies on its side.
			DragAndDrop(new Vector3(-4, 0, 0), new Vector3(0, 2, 0));
			Assert.True(magazine.openSr.enabled && !magazine.sr.enabled);
			DragAndDrop(new Vector3(0, 2, 0), new Vector3(-2, 0, 0));
			Assert.True(magazine.sr.enabled && !magazine.openSr.enabled);
			// Lying on its side shows as a z rotation of 270 degrees on the closed look.
			Assert.Equal(270f, magazine.sr.transform.localEulerAngles.z, 2);

			var noteBox = note.GetComponent<BoxCollider2D>();
			DragAndDrop(new Vector3(8, 2, 0), new Vector3(6, 0, 0));
			Assert.Same(onGround, note.GetComponentInChildren<SpriteRenderer>().sprite);
			// On the floor the collider takes onGroundSize, height 0.2; back on the board it takes
			// onBoardSize, height 1.
			Assert.Equal(0.2f, noteBox.size.y);
			Host.Seconds(1);
			DragAndDrop(note.transform.position, new Vector3(8, 2, 0));
			Assert.Same(board.transform, note.transform.parent);
			Assert.Same(onBoard, note.GetComponentInChildren<SpriteRenderer>().sprite);
			Assert.Equal(1f, noteBox.size.y);
		}

		[Fact]
		public void PhoneTorchAndCharacterChangeInHandsAndSlotsAndATappedThingShrinksAway()
		{
			Managers();
			var left = Slot("Left hand", new Vector3(-2, 2, 0), TagName.CharHandL);
			var right = Slot("Right hand", new Vector3(0, 2, 0), TagName.CharHandR);
			var socket = Slot("Phone socket", new Vector3(2, 2, 0), TagName.Phone);
			var torchSlot = Slot("Torch hook", new Vector3(4, 2, 0), TagName.FlashLight);
			torchSlot.gameObject.AddComponent<FlashLightCon>();
			var seat = Slot("Toy car seat", new Vector3(6, 2, 0), TagName.Characters);
			seat.gameObject.AddComponent<ShrinkCharacter>();
			var phonePc = Item("Phone", new Vector3(2, 2, 0), socket.transform);
			var phone = phonePc.gameObject.AddComponent<Phone>();
			phone.inHandSprite = MakeSprite("phone in hand");
			// The sprite the phone was made with is kept, to check that it returns once the phone
			// is back in the socket.
			Sprite inSocket = phonePc.GetComponent<SpriteRenderer>().sprite;
			phonePc.targetContainers.AddRange(new[] { left, right, socket });
			var torch = Item("Torch", new Vector3(4, 0, 0));
			torch.targetContainers.Add(torchSlot);
			var doll = Item("Doll", new Vector3(6, 0, 0));
			doll.targetContainers.Add(seat);
			var wrap = Obj("Bubble wrap", new Vector3(8, 0, 0));
			var bubble = Item("Bubble", new Vector3(8, 0, 0), wrap.transform);
			bubble.disableMove = true;
			bubble.gameObject.AddComponent<OnClickShrink>();
			foreach (var con in new[] { left, right, socket, torchSlot, seat })
				WakeTree(con.gameObject);
			Wake(torch); Wake(doll); WakeTree(wrap);
			Host.Step();
			var phoneLook = phonePc.GetComponent<SpriteRenderer>();

			// In the left hand the phone shows the in-hand sprite mirrored; in the right hand it
			// shows the same sprite unmirrored.
			DragAndDrop(new Vector3(2, 2, 0), new Vector3(-2, 2, 0));
			Assert.Same(phone.inHandSprite, phoneLook.sprite);
			Assert.True(phoneLook.flipX);
			DragAndDrop(new Vector3(-2, 2, 0), new Vector3(0, 2, 0));
			Assert.Same(phone.inHandSprite, phoneLook.sprite);
			Assert.False(phoneLook.flipX);
			DragAndDrop(new Vector3(0, 2, 0), new Vector3(2, 2, 0));
			Assert.Same(socket.transform, phonePc.transform.parent);
			Assert.Same(inSocket, phoneLook.sprite);

			DragAndDrop(new Vector3(4, 0, 0), new Vector3(4, 2, 0));
			// In its hook the torch turns to 90 degrees about z, and a press on it there turns it
			// back to 0.
			Assert.Equal(90f, torch.transform.localEulerAngles.z, 2);
			Press(new Vector3(4, 2, 0));
			Assert.Equal(0f, torch.transform.localEulerAngles.z, 2);
			Release();

			DragAndDrop(new Vector3(6, 0, 0), new Vector3(6, 2, 0));
			// In the seat that carries ShrinkCharacter the doll's scale is 0.7 on every axis.
			Assert.Equal(new Vector3(0.7f, 0.7f, 0.7f), doll.transform.localScale);

			// Each tap takes 0.2 off; at 0.2 the next tap removes it.
			for (int i = 0; i < 4; i++)
				Tap(new Vector3(8, 0, 0));
			// The wrap shrinks, not the tapped bubble: starting from 1, four taps leave 1 − 4 ×
			// 0.2 = 0.2.
			Assert.Equal(0.2f, wrap.transform.localScale.x, 3);
			Tap(new Vector3(8, 0, 0));
			// Unity's == treats a destroyed object as null, so this checks that the wrap was
			// destroyed, not just hidden.
			Assert.True(wrap == null);
		}

		[Fact]
		public void NewspaperLeftOnTheFloorGoesAfterTwoMinutesAndTheStandGivesAnother()
		{
			Managers();
			Floor();
			var paper = Item("Newspaper", Vector3.zero);
			paper.gameObject.AddComponent<NewsPaper>();
			// The newspaper item is parked as a prefab, and the stand spawns copies of it.
			var stand = Spawner("Stand", new Vector3(0, 2, 0), null, Prefab(paper));
			stand.gameObject.AddComponent<BoxCollider2D>();
			// Copies appear one unit below the stand, at (0, 1), which is where the drag below
			// picks one up.
			stand.offset = new Vector3(0, -1, 0);
			stand.nrOfSpawns = 1;
			Wake(stand);
			Host.Step();

			// The taps land at (0, 2.3), on the stand and above the copy at (0, 1).
			Tap(new Vector3(0, 2.3f, 0));
			Tap(new Vector3(0, 2.3f, 0));
			// With nrOfSpawns at 1, the second tap adds nothing.
			Assert.Equal(1, stand.transform.childCount);
			var taken = stand.transform.GetChild(0);
			DragAndDrop(new Vector3(0, 1, 0), new Vector3(3, 0, 0));
			Host.Seconds(100, 0.1f);
			// Picked up and dropped again, it starts its two minutes over.
			DragAndDrop(taken.position, new Vector3(3, 0, 0));
			// 100 seconds after the second drop the paper is still there, though 200 seconds have
			// passed since the first drop.
			Host.Seconds(100, 0.1f);
			Assert.True(taken != null);
			// 21 more seconds make 121 since the last drop, past two minutes.
			Host.Seconds(21, 0.1f);
			Assert.True(taken == null);

			// With its copy gone, the stand gives another on the next tap, even though nrOfSpawns
			// is 1.
			Tap(new Vector3(0, 2.3f, 0));
			Assert.Equal(1, stand.transform.childCount);
		}
	}
}
