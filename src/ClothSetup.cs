using UnityEngine;

namespace Zalmera
{
	/// <summary>
	/// Lays one outfit out for a pose. Each pose has its own child object; the current one is
	/// shown, the others hidden, and every sprite of the outfit takes the sorting order passed in.
	/// Two poses may share one object.
	/// </summary>
	public class ClothSetup : MonoBehaviour
	{
		public CharController.CharacterType[] compattible_character = new CharController.CharacterType[0];
		public float momMultiply = 1f;
		public float teenMultiply = 1f;

		public GameObject standing;
		public GameObject sitting;
		public GameObject sleeping;
		public GameObject folded;
		public GameObject hanged;

		/// <summary>
		/// Local z taken when the outfit is put on, in front of or behind the worn shoes.
		/// </summary>
		public float shoeZPosition;

		public void StandingSetup(int sortingOrder, CharController.CharacterType type)
		{
			Wear();
			ShowPose(standing, sortingOrder);
		}

		public void SittingSetup(int sortingOrder, CharController character)
		{
			Wear();
			ShowPose(sitting, sortingOrder);
		}

		public void SleepingSetup(int sortingOrder, CharController character)
		{
			Wear();
			ShowPose(sleeping, sortingOrder);
		}

		/// <summary>
		/// Off a wearer: unit scale and pickable again.
		/// </summary>
		public void FoldedSetup(int sortingOrder)
		{
			ShowPose(folded, sortingOrder);
			transform.localScale = Vector3.one;
			GetComponent<BoxCollider2D>().enabled = true;
		}

		/// <summary>
		/// Leaves the scale alone: SnapToSupport flips it for the hanger before calling this.
		/// </summary>
		public void HangedSetup(int sortingOrder)
		{
			ShowPose(hanged, sortingOrder);
			GetComponent<BoxCollider2D>().enabled = true;
		}

		public void setShoeZPosition()
		{
			transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, shoeZPosition);
		}

		/// <summary>
		/// Worn clothes are not picked off a character (a dummy re-enables the collider itself);
		/// a new outfit dropped on the wearer swaps them. The scale is left to Clothing.
		/// </summary>
		void Wear()
		{
			GetComponent<BoxCollider2D>().enabled = false;
		}

		void ShowPose(GameObject pose, int sortingOrder)
		{
			standing.SetActive(false);
			sitting.SetActive(false);
			sleeping.SetActive(false);
			folded.SetActive(false);
			hanged.SetActive(false);
			pose.SetActive(true);

			foreach (var sr in GetComponentsInChildren<SpriteRenderer>(true)) {
				sr.sortingOrder = sortingOrder;
			}
		}
	}
}
