/*
 * Builds a small scene in code (a camera, an InputManager, a car whose sticker slot is a Container
 * tagged CarSticker, and a pickable sticker aimed at that slot), then drives the mouse through
 * Host to press the sticker, drag it over ten steps and release it above the slot. Handlers on the
 * sticker's PickController and the slot's Container record events as they fire. After thirty more
 * frames it prints where the sticker ended, its position and the slot's sprite name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zalmera;

// The start: plays Unity's part for one real interaction. A sticker is dragged from the floor onto
// the car's sticker slot through InputManager, and the car's StickerController shows it.
static class Program
{
	/// <summary>
	/// Filled by the handlers in Main in the order they fire, and printed at the end.
	/// </summary>
	static readonly List<string> events = new List<string>();

	static Sprite MakeSprite(string name)
	{
		// 100 pixels at 100 pixels per unit gives a 1 by 1 world-unit sprite with a centred pivot,
		// which a BoxCollider2D added afterwards takes as its size.
		var sprite = Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f), 100);
		sprite.name = name;
		return sprite;
	}

	static void MouseAt(Vector3 world)
	{
		// Converted to screen space because InputManager turns the mouse back into world space
		// with the same camera.
		Host.SetMousePosition(Camera.main.WorldToScreenPoint(world));
	}

	static void Main()
	{
		// The scene as Unity would load it: camera, input, a car with a sticker slot, a sticker.
		var camera = new GameObject("Main Camera").AddComponent<Camera>();
		camera.transform.position = new Vector3(0, 0, -10);
		camera.orthographicSize = 5;

		var input = new GameObject("InputManager").AddComponent<InputManager>();
		// Only the sticker is on L_PICK, so a press picks it and never the slot; the drop search
		// in PickController tests every layer and still finds the slot.
		input.pickLayer = LayerMask.GetMask("L_PICK");

		var car = new GameObject("Car");
		car.transform.position = new Vector3(3, 0, 0);
		var stickerArea = new GameObject("Sticker area");
		stickerArea.transform.SetParent(car.transform);
		stickerArea.transform.localPosition = new Vector3(0, 0.5f, 0);
		var slot = new GameObject("Sticker slot");
		slot.transform.SetParent(stickerArea.transform);
		slot.transform.localPosition = Vector3.zero;
		slot.AddComponent<SpriteRenderer>().sprite = MakeSprite("empty");
		slot.AddComponent<BoxCollider2D>();
		var con = slot.AddComponent<Container>();
		con.tagName = TagName.CarSticker;
		stickerArea.AddComponent<StickerController>();

		var stickerObj = new GameObject("Sticker");
		stickerObj.layer = LayerMask.NameToLayer("L_PICK");
		stickerObj.transform.position = new Vector3(-3, -2, 0);
		stickerObj.AddComponent<SpriteRenderer>().sprite = MakeSprite("sticker roll");
		stickerObj.AddComponent<BoxCollider2D>();
		stickerObj.AddComponent<Rigidbody2D>().isKinematic = true;
		var sticker = stickerObj.AddComponent<Sticker>();
		sticker.closedStickerSprite = MakeSprite("flame sticker");
		var pc = stickerObj.AddComponent<PickController>();
		// Accepts matches by tagName, so this entry admits the sticker into any empty CarSticker
		// container under it.
		pc.targetContainers.Add(con);

		int drags = 0;
		pc.OnMouseDown += () => events.Add("OnMouseDown");
		pc.OnMouseDrag += () => drags++;
		pc.OnMouseUp += () => events.Add("OnMouseUp");
		pc.OnWasAccepted += c => events.Add("OnWasAccepted(" + c.name + ")");
		pc.OnHitGround += c => events.Add("OnHitGround");
		con.OnReceivedObject += p => events.Add("OnReceivedObject(" + p.name + ")");
		Host.Step();

		// Press on the sticker, drag it over the slot in 10 frames, release.
		Vector3 from = stickerObj.transform.position, to = slot.transform.position;
		MouseAt(from);
		Host.SetMouseButton(true);
		// In InputManager.Update a press frame calls MouseDown and not Drag, so only the moving
		// steps below count as drags.
		Host.Step();
		for (int i = 1; i <= 10; i++) {
			// i runs from 1 to 10, so the first step covers a tenth of the way and the last lands
			// exactly on the slot, where the release then looks for a container.
			MouseAt(Vector3.Lerp(from, to, i / 10f));
			Host.Step();
		}
		Host.SetMouseButton(false);
		Host.Step();
		Host.Frames(30);

		Transform parent = stickerObj.transform.parent;
		// A sticker that no container accepted has fallen and has no parent.
		string where = parent != null ? parent.name : "nothing";
		Vector3 pos = stickerObj.transform.position;
		Console.WriteLine("Pressed at " + from + ", released at " + to + ", " + drags + " drag frames");
		Console.WriteLine("Events: " + string.Join(", ", events));
		Console.WriteLine(string.Format("Result: Sticker is in {0} at ({1:F2}, {2:F2}), slot shows {3}",
			where, pos.x, pos.y, slot.GetComponent<SpriteRenderer>().sprite.name));
	}
}
