using UnityEngine;

namespace Zalmera
{
	/// <summary>
	/// How cooked a piece of food is; a cooking device moves it on.
	/// </summary>
	public class FoodElement : MonoBehaviour
	{
		public enum CookingState
		{
			Raw,
			Cooked,
			Burned
		}

		public CookingState currentState;
	}
}
