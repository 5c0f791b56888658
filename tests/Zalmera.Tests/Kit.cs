using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Zalmera;

// The engine stand-in keeps its state in statics: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Zalmera.Tests
{
	/// <summary>
	/// Builds scenes in code the way a Unity scene holds them, and plays the host's part (mouse, frames).
	/// Objects are made inactive so a test can set their fields before Awake, then woken with Wake.
	/// </summary>
	public abstract partial class SceneTest : IDisposable
	{
		protected Camera camera;

		protected SceneTest()
		{
			Host.Reset();
			Host.SetMouseButton(false);
			SnapToSupport.supports.Clear();
			camera = Obj("Main Camera", new Vector3(0, 0, -10)).AddComponent<Camera>();
			camera.orthographicSize = 5;
			Wake(camera.gameObject);
		}

		public void Dispose()
		{
			Host.Reset();
		}

		/// <summary>An inactive object at a world position, under parent if given.</summary>
		protected static GameObject Obj(string name, Vector3 position = default(Vector3), Transform parent = null)
		{
			var go = new GameObject(name);
			go.SetActive(false);
			if (parent != null)
				go.transform.SetParent(parent);
			go.transform.position = position;
			return go;
		}

		protected static T Wake<T>(T component) where T : Component
		{
			Wake(component.gameObject);
			return component;
		}

		protected static void Wake(GameObject go)
		{
			for (Transform t = go.transform; t != null; t = t.parent)
				t.gameObject.SetActive(true);
		}

		protected static Sprite MakeSprite(string name, float width = 1, float height = 1)
		{
			var sprite = Sprite.Create(new Texture2D((int)(width * 100), (int)(height * 100)),
				new Rect(0, 0, width * 100, height * 100), new Vector2(0.5f, 0.5f), 100);
			sprite.name = name;
			return sprite;
		}

		protected static AudioClip Clip(string name, float seconds = 1)
		{
			return AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);
		}

		protected static SpriteRenderer Look(GameObject go, string spriteName = "look", int order = 0)
		{
			var sr = go.AddComponent<SpriteRenderer>();
			sr.sprite = MakeSprite(spriteName);
			sr.sortingOrder = order;
			return sr;
		}

		/// <summary>An animator whose states last the given seconds ("Open", 1, "Close", 1, ...).</summary>
		protected static Animator Anim(GameObject go, params object[] stateLengths)
		{
			var anim = go.GetComponent<Animator>() ?? go.AddComponent<Animator>();
			var controller = new RuntimeAnimatorController();
			for (int i = 0; i < stateLengths.Length; i += 2)
				controller.stateLengths[(string)stateLengths[i]] = Convert.ToSingle(stateLengths[i + 1]);
			anim.runtimeAnimatorController = controller;
			return anim;
		}

		/// <summary>The managers every room needs: input on L_PICK, sound with the given clips, events, registry.</summary>
		protected InputManager Managers(params AudioClip[] clips)
		{
			var root = Obj("Managers");
			var input = root.AddComponent<InputManager>();
			input.pickLayer = LayerMask.GetMask("L_PICK");
			root.AddComponent<SoundManager>().clips = new List<AudioClip>(clips);
			root.AddComponent<EventsManager>();
			root.AddComponent<GameManager>();
			root.AddComponent<Camera2D>();
			Wake(root);
			return input;
		}

		/// <summary>A pickable item on L_PICK: sprite, box collider, kinematic body, PickController.</summary>
		protected static PickController Item(string name, Vector3 position, Transform parent = null, int order = 0)
		{
			var go = Obj(name, position, parent);
			go.layer = LayerMask.NameToLayer("L_PICK");
			Look(go, name, order);
			go.AddComponent<BoxCollider2D>();
			go.AddComponent<Rigidbody2D>().isKinematic = true;
			return go.AddComponent<PickController>();
		}

		/// <summary>A drop slot with a collider of its own.</summary>
		protected static Container Slot(string name, Vector3 position, TagName tag, Transform parent = null)
		{
			var go = Obj(name, position, parent);
			go.AddComponent<BoxCollider2D>();
			var con = go.AddComponent<Container>();
			con.tagName = tag;
			return con;
		}

		/// <summary>A static floor whose top is at y.</summary>
		protected static BoxCollider2D Floor(float y = -4)
		{
			var go = Obj("Floor", new Vector3(0, y - 0.5f, 0));
			var box = go.AddComponent<BoxCollider2D>();
			box.size = new Vector2(200, 1);
			Wake(go);
			return box;
		}

		protected static void Aim(Vector3 world)
		{
			Host.SetMousePosition(Camera.main.WorldToScreenPoint(world));
		}

		protected static void Press(Vector3 world)
		{
			Aim(world);
			Host.SetMouseButton(true);
			Host.Step();
		}

		protected static void DragTo(Vector3 world, int frames = 5)
		{
			Vector3 from = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			for (int i = 1; i <= frames; i++) {
				Aim(Vector3.Lerp(from, world, (float)i / frames));
				Host.Step();
			}
		}

		protected static void Release()
		{
			Host.SetMouseButton(false);
			Host.Step();
		}

		protected static void Tap(Vector3 world)
		{
			Press(world);
			Release();
		}

		protected static void DragAndDrop(Vector3 from, Vector3 to)
		{
			Press(from);
			DragTo(to);
			Release();
		}
	}
}
