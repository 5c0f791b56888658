using UnityEngine;
using Zalmera;

namespace Zalmera.Tests
{
	/// <summary>The repair tools of the garage, built as the scene holds them.</summary>
	public abstract partial class SceneTest
	{
		/// <summary>A held tool with a particle effect of its own as a child (sprays, cans), as a pickable item.</summary>
		protected static PickController Tool(string name, Vector3 position)
		{
			var tool = Item(name, position);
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
