/*
 * Tests dressing characters made by the Character and Outfit helpers. Outfits dropped on a
 * character's outfit slot are worn and the old one is laid down, while outfits for other character
 * types are refused. An outfit stand without a character keeps its own outfit and wears a dropped
 * one. A character is moved by pressing at the head point and dragging onto seat, bed or
 * standing-area slots, which sets its stance. The active pose child of the worn outfit and the
 * shoe positions follow that stance.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Zalmera;
using Type = Zalmera.CharController.CharacterType;

namespace Zalmera.Tests
{
	public class DressingTests : SceneTest
	{
		// Above the worn outfit: a press there takes the character itself.
		static readonly Vector3 head = new Vector3(0, 1.3f, 0);

		[Fact]
		public void OutfitDroppedOnCharacterIsWornOldOneFallsAndSeatRelaysIt()
		{
			Managers();
			Floor(-4);
			var boy = Character("Boy", Type.BOY, Vector3.zero);
			// The outfit slot is found through its Clothing component, searching inactive children
			// too.
			var slot = boy.GetComponentInChildren<Clothing>(true).GetComponent<Container>();
			// The old outfit starts worn, parented to the slot.
			var oldOutfit = Outfit("Old outfit", slot.transform.position, slot.transform, Type.BOY);
			// The new outfit fits both GIRL and BOY, so the boy can wear it.
			var newOutfit = Outfit("New outfit", new Vector3(-4, 0, 0), null, Type.GIRL, Type.BOY);
			newOutfit.GetComponent<PickController>().targetContainers.Add(slot);
			var seat = Slot("Seat", new Vector3(4, 0, 0), TagName.SittingArea);
			var seatLook = Look(seat.gameObject, "empty seat");
			// ChangeIfSit swaps the seat's sprite to notStanding once someone sits on it.
			var changeIfSit = seat.gameObject.AddComponent<ChangeIfSit>();
			changeIfSit.standSr = seatLook;
			changeIfSit.notStanding = MakeSprite("occupied seat");
			changeIfSit.ps = seat.gameObject.AddComponent<ParticleSystem>();
			boy.GetComponent<PickController>().targetContainers.Add(seat);
			Wake(boy); Wake(newOutfit); Wake(seat);
			Host.Step();

			DragAndDrop(new Vector3(-4, 0, 0), slot.transform.position);
			// The old one is laid down over 0.2 s and stays there.
			Host.Seconds(1f);

			Assert.Same(slot.transform, newOutfit.transform.parent);
			Assert.True(newOutfit.standing.activeSelf);
			// A worn outfit's own collider is switched off.
			Assert.False(newOutfit.GetComponent<BoxCollider2D>().enabled);
			Assert.Null(oldOutfit.transform.parent);
			Assert.True(oldOutfit.folded.activeSelf);
			// Down from the slot to the character's feet.
			Assert.Equal(-1.5f, oldOutfit.GetComponent<BoxCollider2D>().bounds.min.y, 2);

			// Pressing at the head grabs the boy, and dropping him on the seat parents him there
			// and makes him sit.
			DragAndDrop(head, seat.transform.position + head);

			Assert.Same(seat.transform, boy.transform.parent);
			Assert.Equal(CharController.StanceTypes.SITTING, boy.CurrentStance);
			// The worn outfit switches from its standing pose to its sitting pose.
			Assert.True(newOutfit.sitting.activeSelf);
			Assert.False(newOutfit.standing.activeSelf);
			Assert.Same(changeIfSit.notStanding, seatLook.sprite);
		}

		[Fact]
		public void OutfitForAnotherCharacterTypeIsRefused()
		{
			Managers();
			Floor(-4);
			var boy = Character("Boy", Type.BOY, Vector3.zero);
			var slot = boy.GetComponentInChildren<Clothing>(true).GetComponent<Container>();
			var worn = Outfit("Worn outfit", slot.transform.position, slot.transform, Type.BOY);
			// The dress fits GIRL and MOM, while the character is a BOY.
			var dress = Outfit("Dress", new Vector3(-4, 0, 0), null, Type.GIRL, Type.MOM);
			var mannequin = Slot("Mannequin", new Vector3(4, 0, 0), TagName.Mannequin);
			// The mannequin accepts BOY and TEENBOY, neither of which the dress fits.
			mannequin.gameObject.AddComponent<MannequinContainer>().charTypes = new List<Type> { Type.BOY, Type.TEENBOY };
			var dressPc = dress.GetComponent<PickController>();
			dressPc.targetContainers.Add(slot);
			dressPc.targetContainers.Add(mannequin);
			Container discardedFrom = null;
			dressPc.OnWasDiscarded += con => discardedFrom = con;
			Wake(boy); Wake(dress); Wake(mannequin);
			Host.Step();

			DragAndDrop(new Vector3(-4, 0, 0), slot.transform.position);
			// A quarter second lets the refused dress be laid down before the checks.
			Host.Seconds(0.25f);

			Assert.Same(slot, discardedFrom);
			Assert.Null(dress.transform.parent);
			// The refused dress is shown folded, and the worn outfit stays in place.
			Assert.True(dress.folded.activeSelf);
			Assert.Same(slot.transform, worn.transform.parent);
			Assert.True(worn.standing.activeSelf);

			// The mannequin refuses the dress too and stays empty.
			DragAndDrop(dress.transform.position, mannequin.transform.position);

			Assert.Same(mannequin, discardedFrom);
			Assert.True(mannequin.IsEmpty);
		}

		[Fact]
		public void OutfitStandWithoutCharacterKeepsItsOutfitAndWearsADroppedOne()
		{
			Managers();
			var stands = new Container[2];
			for (int i = 0; i < 2; i++)
			{
				// Two stands six units apart, at x = -3 and x = 3, with Clothing but no character.
				stands[i] = Slot("Stand " + i, new Vector3(-3 + 6 * i, 0, 0), TagName.CharOutfit);
				stands[i].gameObject.AddComponent<OverriderSortOrder>();
				stands[i].gameObject.AddComponent<Clothing>();
			}
			var kept = Outfit("Kept outfit", stands[0].transform.position, stands[0].transform, Type.BOY);
			var outfit = Outfit("Outfit", new Vector3(0, -3, 0), null, Type.BOY);
			outfit.GetComponent<PickController>().targetContainers.Add(stands[1]);
			Wake(stands[0]); Wake(stands[1]); Wake(outfit);
			Host.Step();

			DragAndDrop(outfit.transform.position, stands[1].transform.position);

			// The stand that already held an outfit keeps it, and the empty one wears the dropped
			// outfit.
			Assert.Same(stands[0].transform, kept.transform.parent);
			Assert.Same(stands[1].transform, outfit.transform.parent);
			Assert.True(outfit.standing.activeSelf);
		}

		[Fact]
		public void ShoesFollowTheStance()
		{
			Managers();
			var boy = Character("Boy", Type.BOY, Vector3.zero);
			var feet = boy.Feet;
			// The shoes start inside the feet slot.
			var shoes = Item("Shoes", feet.transform.position, feet.transform);
			var pair = shoes.gameObject.AddComponent<AutShoeItem>();
			pair.rightShoe = Obj("Right shoe", feet.transform.position, shoes.transform).transform;
			pair.leftShoe = Obj("Left shoe", feet.transform.position, shoes.transform).transform;
			shoes.gameObject.SetActive(true);
			var seat = Slot("Seat", new Vector3(4, 0, 0), TagName.SittingArea);
			var bed = Slot("Bed", new Vector3(-4, 0, 0), TagName.SleepingArea);
			bed.gameObject.AddComponent<HideShoe>();
			var standingArea = Slot("Standing area", new Vector3(0, -2, 0), TagName.StandingArea);
			boy.GetComponent<PickController>().targetContainers.AddRange(new[] { seat, bed, standingArea });
			Wake(boy); Wake(seat); Wake(bed); Wake(standingArea);
			Host.Step();

			// Standing, the right shoe sits at the feet's standingRightHeelPointX of 0.2, and the
			// left shoe mirrors it at -0.2.
			Assert.Equal(new Vector3(0.2f, 0, 0), pair.rightShoe.localPosition);
			Assert.Equal(new Vector3(-0.2f, 0, 0), pair.leftShoe.localPosition);
			Assert.False(shoes.GetComponent<BoxCollider2D>().enabled);

			DragAndDrop(head, seat.transform.position + head);
			// Sitting uses sittingRightHeelPoint (0.3, 0.4), mirrored in x for the left shoe, and
			// turns the right shoe 29 degrees.
			Assert.Equal(new Vector3(0.3f, 0.4f, 0), pair.rightShoe.localPosition);
			Assert.Equal(new Vector3(-0.3f, 0.4f, 0), pair.leftShoe.localPosition);
			Assert.Equal(29f, pair.rightShoe.localEulerAngles.z, 3);

			DragAndDrop(seat.transform.position + head, bed.transform.position + head);
			Assert.Equal(CharController.StanceTypes.SLEEPING, boy.CurrentStance);
			// The bed carries HideShoe, and sleeping there deactivates the feet.
			Assert.False(feet.gameObject.activeSelf);

			DragAndDrop(bed.transform.position + head, standingArea.transform.position + head);
			// Standing again brings the feet back and resets the heel point and the shoe's turn.
			Assert.True(feet.gameObject.activeSelf);
			Assert.Equal(new Vector3(0.2f, 0, 0), pair.rightShoe.localPosition);
			Assert.Equal(0f, pair.rightShoe.localEulerAngles.z, 3);
		}
	}
}
