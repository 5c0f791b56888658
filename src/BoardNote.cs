/*
 * Swaps a note between its board look and its ground look when PickController reports a press or a
 * release. The choice depends on whether the note's parent Container is tagged as the cork board.
 */
using UnityEngine;
using Parse;

namespace Zalmera
{
	public class BoardNote : MonoBehaviour
	{
		PickController pc;
		SpriteRenderer sr;
		public Sprite onGround;
		Sprite onBoard;
		BoxCollider2D bc2d;
		public Vector2 onGroundSize;
		public Vector2 onBoardSize;

		private void Start ()
		{
			pc = GetComponent<PickController>();
			sr = GetComponentInChildren<SpriteRenderer>();
			bc2d = GetComponent<BoxCollider2D>();
			// The sprite set in the scene is kept as the board look, so a press can always restore
			// it.
			onBoard = sr.sprite;
			pc.OnMouseDown += HandleMouseDown;
			pc.OnMouseUp += HandleMouseUp;
		}

		void HandleMouseDown ()
		{
			sr.sprite = onBoard;
			bc2d.size = onBoardSize;
		}

		void HandleMouseUp ()
		{
			if(transform.parent != null && transform.parent.GetComponent<Container>() != null && transform.parent.GetComponent<Container>().tagName == TagName.CorkBoard)
			{
				sr.sprite = onBoard;
				bc2d.size = onBoardSize;
			}
			else
			{
				sr.sprite = onGround;
				bc2d.size = onGroundSize;
			}
		}
	}
}
