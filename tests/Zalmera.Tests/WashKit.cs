using System.Collections.Generic;
using UnityEngine;
using Zalmera;

namespace Zalmera.Tests
{
	public abstract partial class SceneTest
	{
		/// <summary>
		/// A car as the car wash and the road hold it: CarTest with WashController and WaterEffectsController,
		/// its seat, two tyres in their slots, four sections each of soap, water and sparkle effects, a mud area
		/// on L_MUDAREA and its dirt (hidden unless dirty): eight dirt groups of three mud sprites, the left four
		/// and the right four under a MudGroupController on L_MUD.
		/// </summary>
		protected static CarTest WashCar(Vector3 position, Transform parent = null, bool dirty = false)
		{
			var go = Obj("Car", position, parent);
			go.layer = LayerMask.NameToLayer("L_PICK");
			var body = Look(go, "car body");
			go.AddComponent<BoxCollider2D>().size = new Vector2(4, 2);
			go.AddComponent<Rigidbody2D>().isKinematic = true;
			go.AddComponent<PickController>();
			var car = go.AddComponent<CarTest>();
			go.AddComponent<WashController>();
			go.AddComponent<WaterEffectsController>();
			car.spritesToPaint = new List<SpriteRenderer> { body };
			car.frontSittingContainer = Slot("Seat", position, TagName.SittingArea, go.transform);
			car.leftTierCon = Slot("Left tyre slot", position + new Vector3(-1.5f, -1, 0), TagName.TireSlot, go.transform);
			car.rightTierCon = Slot("Right tyre slot", position + new Vector3(1.5f, -1, 0), TagName.TireSlot, go.transform);
			Obj("Left tyre", car.leftTierCon.transform.position, car.leftTierCon.transform);
			Obj("Right tyre", car.rightTierCon.transform.position, car.rightTierCon.transform);
			car.soapEffects = Effects("Soap", go.transform);
			car.waterEffects = Effects("Water", go.transform);
			car.sparkleEffects = Effects("Sparkles", go.transform);
			car.sparkleEffects.gameObject.AddComponent<StopSparkles>();

			var area = Obj("Mud area", position, go.transform);
			area.layer = LayerMask.NameToLayer("L_MUDAREA");
			area.AddComponent<BoxCollider2D>().size = new Vector2(4, 2);
			// Mud colliders have bodies of their own, so a ray names them and not the car.
			area.AddComponent<Rigidbody2D>().isKinematic = true;
			area.AddComponent<MudArea>();

			var dirt = Obj("Dirt", position, go.transform);
			car.dirtDefect = dirt.AddComponent<CarDefect>();
			var dc = dirt.AddComponent<DirtController>();
			for (int side = 0; side < 2; side++)
			{
				var half = Obj(side == 0 ? "Mud left" : "Mud right", position + new Vector3(side == 0 ? -1 : 1, 0, 0), dirt.transform);
				half.layer = LayerMask.NameToLayer("L_MUD");
				half.AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
				half.AddComponent<Rigidbody2D>().isKinematic = true;
				var mgc = half.AddComponent<MudGroupController>();
				mgc.mudGroups = new List<Transform>();
				dc.mudGroupControllers.Add(mgc);
				for (int g = 0; g < 4; g++)
				{
					var group = Obj("Dirt group " + (side * 4 + g), half.transform.position, half.transform);
					for (int s = 0; s < 3; s++)
						Look(Obj("Mud " + s, group.transform.position, group.transform), "mud");
					dc.dirtGroups.Add(group.transform);
					mgc.mudGroups.Add(group.transform);
				}
			}
			ShowChildren(go.transform);
			dirt.SetActive(dirty);
			return car;
		}

		/// <summary>Makes every object under root active (Obj makes them inactive), so one Wake wakes the lot.</summary>
		protected static void ShowChildren(Transform root)
		{
			foreach (Transform child in root)
			{
				child.gameObject.SetActive(true);
				ShowChildren(child);
			}
		}

		/// <summary>Four sections (the children the wash machines walk), each holding one stopped particle system.</summary>
		static Transform Effects(string name, Transform car)
		{
			var root = Obj(name, car.position, car);
			for (int i = 0; i < 4; i++)
			{
				var section = Obj(name + " " + i, car.position, root.transform);
				Particles(Obj(name + " " + i + " particles", car.position, section.transform));
			}
			return root.transform;
		}

		/// <summary>A particle system that does not play on awake.</summary>
		protected static ParticleSystem Particles(GameObject go)
		{
			var ps = go.AddComponent<ParticleSystem>();
			ps.playOnAwake = false;
			return ps;
		}

		protected static bool Playing(Transform effects)
		{
			foreach (ParticleSystem ps in effects.GetComponentsInChildren<ParticleSystem>())
				if (ps.isPlaying)
					return true;
			return false;
		}

		/// <summary>A ScreenManager holding one room from x -10 to 10, showing that room.</summary>
		protected static ScreenManager EnterRoom(Scene.Type type)
		{
			var go = Obj("Screen manager");
			var sm = go.AddComponent<ScreenManager>();
			sm.Scenes.Add(new Scene {
				currentScene = type,
				Left = Obj("Left", new Vector3(-10, 0, 0), go.transform).transform,
				Right = Obj("Right", new Vector3(10, 0, 0), go.transform).transform,
				Navigator = Obj("Navigator", Vector3.zero, go.transform).transform
			});
			Wake(go);
			Host.Step();
			sm.GoToScene(type, 0.5f);
			return sm;
		}
	}
}
