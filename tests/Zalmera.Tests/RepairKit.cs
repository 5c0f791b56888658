using UnityEngine;
using Zalmera;

namespace Zalmera.Tests
{
	/// <summary>The repair tools of the garage, built as the scene holds them.</summary>
	public abstract partial class SceneTest
	{
		/// <summary>A car (CarKit's Car) woken and parked in the garage socket on the car lifter (3 units below),
		/// with the given random defect turned on (the gas defect is always there). Call after Managers.</summary>
		protected static CarParts GarageCar(Vector3 position, System.Func<CarParts, CarDefect> defect = null)
		{
			Container socket;
			var lifter = Lifter(position + new Vector3(0, -3, 0), position, out socket);
			var p = Car("Car", position, null);
			if (defect != null)
				defect(p).gameObject.SetActive(true);
			Wake(socket);
			Wake(p.car);
			ParkInGarage(p, socket, lifter);
			return p;
		}

		protected static readonly Vector3 FunnelBody = new Vector3(0, 0.5f, 0);

		/// <summary>A funnel made for one funnel slot, drawn above the car. Its pivot is the spout; its body, where
		/// it is taken, is FunnelBody above it, clear of the tank cover when it stands in the tank.</summary>
		protected static Funnel FunnelTool(string name, Vector3 position, Container slot)
		{
			var pc = Item(name, position, null, 25);
			var box = pc.GetComponent<BoxCollider2D>();
			box.size = new Vector2(0.6f, 0.6f);
			box.offset = FunnelBody;
			pc.targetContainers.Add(slot);
			return pc.gameObject.AddComponent<Funnel>();
		}

		protected static GasCan GasCanTool(Vector3 position, Transform carSocket)
		{
			var can = Tool("Gas can", position).gameObject.AddComponent<GasCan>();
			can.carSocket = carSocket;
			can.screen = CheckScreen(can.transform);
			can.checkedScreen = MakeSprite("checked");
			return can;
		}

		protected static OilCan OilCanTool(Vector3 position, Transform carSocket)
		{
			var can = Tool("Oil can", position).gameObject.AddComponent<OilCan>();
			can.carSocket = carSocket;
			can.screen = CheckScreen(can.transform);
			can.checkedScreen = MakeSprite("checked");
			return can;
		}

		/// <summary>The garage screen that shows a tool's check mark.</summary>
		static SpriteRenderer CheckScreen(Transform tool)
		{
			var screen = Obj(tool.name + " screen", tool.position + new Vector3(0, 10, 0));
			var sr = screen.AddComponent<SpriteRenderer>();
			screen.SetActive(true);
			return sr;
		}

		/// <summary>A charger with its black and red clips on it, each clip pickable and made for its slot on
		/// the car.</summary>
		protected static CarCharger Charger(Vector3 position, Container blackSlot, Container redSlot)
		{
			var charger = Item("Charger", position);
			var black = Item("Black clip", position + new Vector3(-0.6f, 0.8f, 0), charger.transform, 1);
			black.targetContainers.Add(blackSlot);
			black.gameObject.AddComponent<ChargerClip>();
			black.gameObject.SetActive(true);
			var red = Item("Red clip", position + new Vector3(0.6f, 0.8f, 0), charger.transform, 1);
			red.targetContainers.Add(redSlot);
			red.gameObject.AddComponent<ChargerClip>();
			red.gameObject.SetActive(true);
			return charger.gameObject.AddComponent<CarCharger>();
		}

		protected static CarScanner Scanner(Vector3 position, Container socket)
		{
			var pc = Item("Scanner", position);
			pc.targetContainers.Add(socket);
			return pc.gameObject.AddComponent<CarScanner>();
		}

		/// <summary>A held tool with a particle effect of its own as a child (sprays, cans), as a pickable item
		/// drawn above the car.</summary>
		protected static PickController Tool(string name, Vector3 position)
		{
			var tool = Item(name, position, null, 25);
			var effect = Obj(name + " effect", position, tool.transform);
			effect.AddComponent<ParticleSystem>().playOnAwake = false;
			effect.SetActive(true);
			return tool;
		}

		/// <summary>A paint spray of colour number nr (0..7) that leaves copies of graffiti on graffiti areas.</summary>
		protected static PaintSpray Spray(Vector3 position, int nr, Color color, GameObject graffiti)
		{
			var spray = Tool("Paint spray", position).gameObject.AddComponent<PaintSpray>();
			spray.counterNr = nr;
			spray.paintColor = color;
			spray.graffiti = graffiti;
			return spray;
		}

		/// <summary>A wall on the pick layer that takes graffiti.</summary>
		protected static GraffitiArea GraffitiWall(Vector3 position, Vector2 size)
		{
			var wall = Obj("Graffiti wall", position);
			wall.layer = LayerMask.NameToLayer("L_PICK");
			wall.AddComponent<BoxCollider2D>().size = size;
			return wall.AddComponent<GraffitiArea>();
		}
	}
}
