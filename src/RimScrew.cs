/*
 * Rim screw that shows greenSprite once unscrewed and restores the sprite it started with when
 * screwed back, tracking the state in unScrewed.
 */
using UnityEngine;

namespace Zalmera
{
    public class RimScrew : MonoBehaviour
    {
        public Sprite greenSprite;

        public bool unScrewed;

        private SpriteRenderer sr;

        private Sprite redSprite;
        private void Start()
        {
            sr = GetComponentInChildren<SpriteRenderer>();

            redSprite = sr.sprite;
        }

        public void UnScrew()
        {
            sr.sprite = greenSprite;
            unScrewed = true;
        }

        public void Screw()
        {
            sr.sprite = redSprite;
            unScrewed = false;
        }
    }
}
