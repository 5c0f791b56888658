/*
 * Swaps the mask to onMouthSprite while it sits in a CharMouth container and back to the sprite
 * captured in Start when it leaves one; other containers leave the sprite unchanged.
 */
using UnityEngine;

namespace Zalmera
{
    public class GarageMask : MonoBehaviour
    {
        public Sprite onMouthSprite;

        private SpriteRenderer sr;

        private Sprite onGroundSprite;

        private PickController pc;
        private void Start()
        {
            pc = GetComponent<PickController>();

            sr = GetComponentInChildren<SpriteRenderer>();

            // Stored so that removal can restore the original sprite.
            onGroundSprite = sr.sprite;

            pc.OnWasAccepted += HandleWasAccepted;
            pc.OnWasRemoved += HandleWasRemoved;
        }

        private void HandleWasAccepted(Container con)
        {
            if(con.tagName == TagName.CharMouth)
            {
                sr.sprite = onMouthSprite;
            }
        }

        private void HandleWasRemoved(Container con)
        {
            if(con.tagName == TagName.CharMouth)
            {
                sr.sprite = onGroundSprite;
            }
        }
    }
}
