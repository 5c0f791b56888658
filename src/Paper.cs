using UnityEngine;

namespace Zalmera
{
	/// <summary>
	/// A printer sheet with three print phases: 1 the whole sheet, 2 half through the printer,
	/// 3 nearly through.
	/// </summary>
	public class Paper : MonoBehaviour
	{
		public SpriteRenderer sr;
		public Sprite phase1;
		public Sprite phase2;
		public Sprite phase3;

		// Called on a freshly spawned copy before its Start runs, so they use only inspector fields.
		public void SetToPhase1()
		{
			sr.sprite = phase1;
		}

		public void SetToPhase2()
		{
			sr.sprite = phase2;
		}

		public void SetToPhase3()
		{
			sr.sprite = phase3;
		}
	}
}
