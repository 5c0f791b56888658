using UnityEngine;

namespace Zalmera
{
	/// <summary>
	/// On a bubble prefab: its colour, so Mouth picks the one matching the gum.
	/// </summary>
	public class GumBubble : MonoBehaviour
	{
		public Gum.BubbleColor bubbleColor;
	}
}
