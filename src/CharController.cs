using UnityEngine;

namespace Zalmera
{
	/// <summary>
	/// A character. Put into a standing, sitting or sleeping area it takes that stance and
	/// re-lays what it wears.
	/// </summary>
	public class CharController : MonoBehaviour
	{
		public enum CharacterType
		{
			GIRL,
			BOY,
			MOM,
			DAD,
			TEENBOY,
			TEENGIRL,
			BABAYGIRL
		}

		public enum StanceTypes
		{
			STANDING,
			SITTING,
			SLEEPING
		}

		public CharacterType CharType;
		public bool isDummy;
		public Feet Feet;

		public System.Action<StanceTypes> OnChangeState;

		public StanceTypes CurrentStance { get; private set; }

		PickController pc;

		void Start()
		{
			pc = GetComponent<PickController>();
			pc.OnWasAccepted += HandleWasAccepted;
		}

		/// <summary>
		/// Any other container (a hand, a car slot) leaves the stance as it was.
		/// </summary>
		void HandleWasAccepted(Container con)
		{
			if (con.tagName == TagName.StandingArea) {
				ChangeStance(StanceTypes.STANDING);
			} else if (con.tagName == TagName.SittingArea) {
				ChangeStance(StanceTypes.SITTING);
			} else if (con.tagName == TagName.SleepingArea) {
				ChangeStance(StanceTypes.SLEEPING);
			}
		}

		void ChangeStance(StanceTypes stance)
		{
			CurrentStance = stance;

			if (OnChangeState != null)
				OnChangeState(stance);

			// Only its own clothing: a character held in this one's hand wears its own.
			foreach (var clothing in GetComponentsInChildren<Clothing>()) {
				if (clothing.character == this)
					clothing.StanceChanged();
			}
		}
	}
}
