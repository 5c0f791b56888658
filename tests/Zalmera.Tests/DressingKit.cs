using UnityEngine;
using Zalmera;

namespace Zalmera.Tests
{
	public abstract partial class SceneTest
	{
		/// <summary>
		/// A pickable character 3 units tall centred on position, with an outfit slot (Clothing, tag CharOutfit)
		/// 0.7 above its centre and a feet slot (Feet, tag CharFeet) at its bottom.
		/// </summary>
		protected static CharController Character(string name, CharController.CharacterType type, Vector3 position)
		{
			var go = Obj(name, position);
			go.layer = LayerMask.NameToLayer("L_PICK");
			Look(go, name, 2);
			go.AddComponent<PolygonCollider2D>().points = new[] {
				new Vector2(-0.5f, -1.5f), new Vector2(0.5f, -1.5f), new Vector2(0.5f, 1.5f), new Vector2(-0.5f, 1.5f) };
			go.AddComponent<Rigidbody2D>().isKinematic = true;
			go.AddComponent<PickController>();
			var character = go.AddComponent<CharController>();
			character.CharType = type;

			var outfitSlot = Slot("Outfit slot", position + new Vector3(0, 0.7f, 0), TagName.CharOutfit, go.transform);
			outfitSlot.GetComponent<BoxCollider2D>().isTrigger = true;
			// A new outfit goes onto the worn one, and Clothing swaps them.
			outfitSlot.AcceptMultipleObj = true;
			// Clothing's drop routine holds the slot's own body still.
			outfitSlot.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
			outfitSlot.gameObject.AddComponent<OverriderSortOrder>().sortingOrder = 5;
			outfitSlot.gameObject.AddComponent<Clothing>();
			outfitSlot.gameObject.SetActive(true);

			var feetSlot = Slot("Feet slot", position + new Vector3(0, -1.3f, 0), TagName.CharFeet, go.transform);
			feetSlot.GetComponent<BoxCollider2D>().isTrigger = true;
			character.Feet = feetSlot.gameObject.AddComponent<Feet>();
			character.Feet.container = feetSlot;
			character.Feet.standingRightHeelPointX = 0.2f;
			character.Feet.sittingRightHeelPoint = new Vector2(0.3f, 0.4f);
			feetSlot.gameObject.SetActive(true);
			return character;
		}

		/// <summary>An outfit that fits the given types, with one child look per pose; under parent if given.</summary>
		protected static ClothSetup Outfit(string name, Vector3 position, Transform parent, params CharController.CharacterType[] fits)
		{
			var pc = Item(name, position, parent);
			var setup = pc.gameObject.AddComponent<ClothSetup>();
			setup.compattible_character = fits;
			setup.standing = Pose(name + " standing", pc.transform);
			setup.sitting = Pose(name + " sitting", pc.transform);
			setup.sleeping = Pose(name + " sleeping", pc.transform);
			setup.folded = Pose(name + " folded", pc.transform);
			setup.hanged = Pose(name + " hanged", pc.transform);
			// Held in a slot, it wakes with the slot's owner.
			if (parent != null)
				pc.gameObject.SetActive(true);
			return setup;
		}

		static GameObject Pose(string name, Transform outfit)
		{
			var go = Obj(name, outfit.position, outfit);
			go.SetActive(true);
			Look(go, name);
			return go;
		}
	}
}
