/*
 * Toggles the car's fuel cap on each click, swapping the cover sprite, playing a sound and showing
 * or hiding the container behind the cap. The funnel container under the car's GasDefectController
 * accepts items only while the cap is open. Closing the cap throws out any item still in the
 * funnel and hides the defect sprite.
 */
using UnityEngine;

namespace Zalmera
{
    public class GasHole : MonoBehaviour
    {
        public Sprite openSprite;
        public SpriteRenderer coverSr;
        public bool open;
        public AudioClip openSound;
        public AudioClip closeSound;
        PickController pc;
        Container con;
        Sprite closeSprite;
        Container funnelContainer;
        void Start()
        {
            open = false;
            pc = GetComponentInChildren<PickController>();
            con = GetComponentInChildren<Container>(true);
            funnelContainer = GetComponentInParent<CarTest>().GetComponentInChildren<GasDefectController>().GetComponentInChildren<Container>();
            closeSprite = coverSr.sprite;
            pc.OnMouseDown += HandleMouseDown;
        }

        public void HandleMouseDown()
        {
            // Set from the state before the toggle: closing (open is true) blocks the funnel, and
            // opening clears the block.
            funnelContainer.DoNotAcceptAnything = open;
            if (open)
            {
                SoundManager.Instance.Play(SoundManager.SoundType.Effect, closeSound.name);
                coverSr.sprite = closeSprite;
                con.gameObject.SetActive(false);
                if (!funnelContainer.IsEmpty)
                {
                    funnelContainer.Discard(funnelContainer.transform.GetChild(0).GetComponent<PickController>());
                }

                funnelContainer.GetComponentInParent<CarDefect>().DisableSprite();

                open = false;
            }
            else
            {
                SoundManager.Instance.Play(SoundManager.SoundType.Effect, openSound.name);
                coverSr.sprite = openSprite;
                con.gameObject.SetActive(true);

                open = true;
            }
        }
    }
}
