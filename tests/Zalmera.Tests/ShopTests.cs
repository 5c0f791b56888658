/*
 * Tests two shop machines built by hand on the SceneTest host. The printer consumes a sheet placed
 * in its tray while a copy comes out of its output spawner. The till opens its drawer on the third
 * tap and spawns a receipt only while its slot is empty. The Sheet helper gives each sheet a Paper
 * with three phase sprites, a child slot and the printer tray as its target. Timing is checked
 * with Host.Seconds between the asserts.
 */
using UnityEngine;
using Xunit;

namespace Zalmera.Tests
{
	public class ShopTests : SceneTest
	{
		/// <summary>
		/// The phase sprites are fields, so Sheet and the asserts share the same instances, which
		/// Assert.Same compares by reference.
		/// </summary>
		Sprite phase1 = MakeSprite("whole sheet"), phase2 = MakeSprite("half printed"), phase3 = MakeSprite("nearly through");

		PickController Sheet(string name, Vector3 position, Container printerTray)
		{
			var sheet = Item(name, position);
			var paper = sheet.gameObject.AddComponent<Paper>();
			paper.sr = sheet.GetComponent<SpriteRenderer>();
			paper.sr.sprite = phase1;
			paper.phase1 = phase1; paper.phase2 = phase2; paper.phase3 = phase3;
			// The test expects this child slot to be hidden once the sheet is in the tray.
			Slot("Note on the sheet", position, TagName.Empty, sheet.transform);
			sheet.targetContainers.Add(printerTray);
			return sheet;
		}

		[Fact]
		public void PrinterPrintsTheInsertedSheet()
		{
			var printSound = Clip("printing");
			Managers(printSound);
			var printer = Obj("Printer").AddComponent<Printer>();
			printer.sound = printSound;
			var tray = Slot("Tray", Vector3.zero, TagName.Paper, printer.transform);
			printer.button = Item("Print button", new Vector3(0, 2, 0), printer.transform);
			printer.button.disableMove = true;
			printer.greenButtonSprite = printer.button.GetComponent<SpriteRenderer>();
			// The output spawns copies of a parked sheet prefab whose own target is the same tray.
			var output = Spawner("Output", new Vector3(0, -2, 0), printer.transform, Prefab(Sheet("Sheet prefab", Vector3.zero, tray)));
			var sheet = Sheet("Sheet", new Vector3(-3, 0, 0), tray);
			WakeTree(printer.gameObject); WakeTree(sheet.gameObject);
			Host.Step();
			AudioSource sound = printer.GetComponentInChildren<AudioSource>();

			DragAndDrop(new Vector3(-3, 0, 0), Vector3.zero);
			Assert.Same(tray.transform, sheet.transform.parent);
			// Passing true lets GetComponentInChildren find the child slot even while it is
			// inactive.
			Assert.False(sheet.GetComponentInChildren<Container>(true).gameObject.activeSelf);

			Tap(new Vector3(0, 2, 0));
			// Timeline from the tap. At 0.75 s the sheet is at phase 2, the sound plays and one
			// copy exists with its collider off. At 1.25 s the sheet is at phase 3 and the copy at
			// phase 2. At 1.75 s the sheet is destroyed, and the copy is whole and can be picked.
			Host.Seconds(0.75f);
			Assert.Same(phase2, sheet.GetComponent<SpriteRenderer>().sprite);
			Assert.True(sound.isPlaying);
			Assert.Equal(1, output.transform.childCount);
			var copy = output.transform.GetChild(0);
			Assert.False(copy.GetComponent<BoxCollider2D>().enabled);

			Host.Seconds(0.5f);
			Assert.Same(phase3, sheet.GetComponent<SpriteRenderer>().sprite);
			Assert.Same(phase2, copy.GetComponent<SpriteRenderer>().sprite);

			Host.Seconds(0.5f);
			Assert.True(sheet == null);
			Assert.Same(phase1, copy.GetComponent<SpriteRenderer>().sprite);
			Assert.True(copy.GetComponent<BoxCollider2D>().enabled);
			// The button's renderer goes off once printing ends.
			Assert.False(printer.greenButtonSprite.enabled);
			Assert.False(sound.isPlaying);
		}

		[Fact]
		public void TillOpensOnTheThirdTapAndSpawnsOneReceipt()
		{
			Managers(Clip("open"), Clip("close"), Clip("receipt"));
			var till = Obj("Till");
			till.layer = LayerMask.NameToLayer("L_PICK");
			till.AddComponent<BoxCollider2D>();
			till.AddComponent<PickController>().disableMove = true;
			var drawer = Look(Obj("Drawer", Vector3.zero, till.transform));
			drawer.enabled = false;
			var cashier = till.AddComponent<Cashier>();
			cashier.openSound = Clip("open"); cashier.closeSound = Clip("close"); cashier.receiptSound = Clip("receipt");
			var receipts = Spawner("Receipt slot", new Vector3(0, -2, 0), till.transform, Prefab(Item("Receipt", Vector3.zero)));
			WakeTree(till);
			Floor();
			Host.Step();

			// Two taps leave the drawer shut; the third opens it and spawns the first receipt.
			Tap(Vector3.zero); Tap(Vector3.zero);
			Assert.False(drawer.enabled);
			Assert.Equal(0, receipts.transform.childCount);
			Tap(Vector3.zero);
			Assert.True(drawer.enabled);
			Assert.Equal(1, receipts.transform.childCount);

			// Closed with one tap; the next opening spawns none while the receipt still lies there.
			Tap(Vector3.zero);
			Assert.False(drawer.enabled);
			// After one tap closes it, opening again takes three taps once more.
			Tap(Vector3.zero); Tap(Vector3.zero); Tap(Vector3.zero);
			Assert.True(drawer.enabled);
			Assert.Equal(1, receipts.transform.childCount);

			// Once the receipt is taken away, the next opening spawns a new one.
			DragAndDrop(new Vector3(0, -2, 0), new Vector3(4, 0, 0));
			// Dragging the receipt away leaves the slot with no children.
			Assert.Equal(0, receipts.transform.childCount);
			// The drawer is still open from the taps above, so this tap closes it and the next
			// three open it.
			Tap(Vector3.zero);
			Tap(Vector3.zero); Tap(Vector3.zero); Tap(Vector3.zero);
			Assert.Equal(1, receipts.transform.childCount);
		}
	}
}
