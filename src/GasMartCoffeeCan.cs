using UnityEngine;

namespace Zalmera
{
	/// <summary>
	/// The coffee pot of the gas-mart machine. The machine fills it with three servings; poured
	/// over an empty cup it fills the cup and uses up one.
	/// </summary>
	public class GasMartCoffeeCan : MonoBehaviour
	{
		/// <summary>
		/// Servings left: 3 when full, 0 when empty.
		/// </summary>
		public int coffeInt;
		/// <summary>
		/// The coffee inside the pot, shown while a serving is left.
		/// </summary>
		public SpriteRenderer coffee;
		/// <summary>
		/// Point test at the pot position plus offset, looking for a cup under the spout.
		/// </summary>
		public Vector2 offset;
		public LayerMask layerMask;

		PickController pc;
		CoffeeCup cupUnderSpout;

		void Start()
		{
			pc = GetComponent<PickController>();
			pc.OnMouseDrag += HandleMouseDrag;
			coffee.enabled = coffeInt > 0;
		}

		/// <summary>
		/// Invoked by name by FillCoffeeCan one second after the machine is pressed.
		/// </summary>
		void FillCan()
		{
			coffeInt = 3;
			coffee.enabled = true;

			// The machine turned both colliders off while filling.
			var machine = GetComponentInParent<FillCoffeeCan>();
			machine.GetComponent<BoxCollider2D>().enabled = true;
			GetComponent<BoxCollider2D>().enabled = true;
			machine.StopMachine();
		}

		void HandleMouseDrag()
		{
			RaycastHit2D hit = Physics2D.Raycast((Vector2)transform.position + offset, Vector2.down, 0, layerMask);

			// The hit can be the cup's cap slot, a child of the cup.
			CoffeeCup cup = hit.transform != null ? hit.transform.GetComponentInParent<CoffeeCup>() : null;

			// One serving each time the spout comes over a cup: the cup sets isFilled only after
			// its one-second fade, so it cannot tell on its own that it is being served.
			if (cup == cupUnderSpout)
				return;
			cupUnderSpout = cup;

			if (cup != null && coffeInt > 0 && !cup.isFilled && !cup.isCapOnIt)
			{
				cup.FillCup();
				coffeInt--;
				coffee.enabled = coffeInt > 0;
			}
		}
	}
}
