/*
 * Shrinks a hole by one sprite per click and destroys the parent object on the fourth click.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zalmera
{
    public class HoleController : MonoBehaviour
    {
        PickController pc;
        SpriteRenderer sr;
        int currentState = 0;
        public List<Sprite> smallerSprites = new List<Sprite>();
        // Start is called before the first frame update
        void Start()
        {
            pc = GetComponent<PickController>();
            sr = GetComponentInChildren<SpriteRenderer>();
            pc.OnMouseDown += HandleMouseDown;
        }

        void HandleMouseDown()
        {
            // States 0 to 2 show smallerSprites 0 to 2, so the list needs at least three sprites:
            // clicks one to three swap sprites, and click four destroys the parent.
            if (currentState > 2)
            {
                Destroy(transform.parent.gameObject);
                return;
            }
            sr.sprite = smallerSprites[currentState];
            currentState++;
        }
    }
}
