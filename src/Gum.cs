using UnityEngine;

namespace Zalmera
{
	/// <summary>
	/// Chewing gum. In a mouth it blows a bubble of its colour; taken out, the chewing stops.
	/// </summary>
	public class Gum : MonoBehaviour
	{
		public enum BubbleColor
		{
			Pink,
			Blue,
			Green
		}

		public BubbleColor bubbleColor;

		PickController pc;

		void Start()
		{
			pc = GetComponent<PickController>();
			pc.OnWasAccepted += HandleWasAccepted;
			pc.OnWasRemoved += HandleWasRemoved;
		}

		// The Mouth sits on the mouth container itself.
		void HandleWasAccepted(Container con)
		{
			if (con.tagName == TagName.CharMouth)
				con.GetComponent<Mouth>().GenerateBubble(bubbleColor);
		}

		void HandleWasRemoved(Container con)
		{
			if (con.tagName == TagName.CharMouth)
				con.GetComponent<Mouth>().StopGum();
		}
	}
}
