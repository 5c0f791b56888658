/*
 * Swaps a book between a closed, an opened and a lying-down look, driven by the PickController's
 * mouse events and by containers accepting it. Start caches the closed sprite and subscribes the
 * handlers. Pressing restores the closed, upright look and narrows the collider. Releasing lays
 * the book down unless its parent container has one of three tags. Acceptance by an Empty or
 * CharHandR container opens it and widens the collider. "Opened" is shown either by swapping to
 * openedState or, when that is null, by hiding sr and showing openSr.
 */
using UnityEngine;

namespace Zalmera
{
    public class Book : MonoBehaviour
    {
        public Sprite openedState;
        public Sprite onGroundState;
        public float smallBoxColliderXSize;
        public float bigBoxColliderXSize;
        public SpriteRenderer sr;
        public SpriteRenderer openSr;
        public bool dontRotate;
        public AudioClip sound;

        PickController pc;
        BoxCollider2D bc2d;
        /// <summary>
        /// Read from sr.sprite in Start, so whatever sprite the scene assigns is treated as the
        /// closed one.
        /// </summary>
        Sprite closedState;

        void Start()
        {
            pc = GetComponent<PickController>();
            // GetComponentInChildren also checks this object, so a renderer on the root itself is
            // picked up too.
            if (sr == null)
            {
                sr = GetComponentInChildren<SpriteRenderer>();
            }
            bc2d = GetComponent<BoxCollider2D>();
            closedState = sr.sprite;

            pc.OnMouseDown += HandleMouseDown;
            pc.OnMouseUp += HandleMouseUp;

            pc.OnWasAccepted += HandleWasAccepted;
        }

        void HandleMouseDown()
        {
            sr.transform.localEulerAngles = Vector3.zero;

            if (openedState != null)
            {
                sr.sprite = closedState;
            }
            else
            {
                sr.enabled = true;
                openSr.enabled = false;
            }

            // Only the width changes and the height is kept. RecalculateBounds comes after the
            // collider and position reset so the PickController works with the new size.
            bc2d.size = new Vector2(smallBoxColliderXSize, bc2d.size.y);
            sr.transform.localPosition = Vector3.zero;
            pc.RecalculateBounds();
        }

        void HandleMouseUp()
        {
            // While the book rests in an Empty, CharHandR or Magazin container, releasing it
            // leaves its look unchanged.
            if (transform.parent != null && transform.parent.GetComponent<Container>() != null)
            {
                if (transform.parent.GetComponent<Container>().tagName == TagName.Empty ||
                    transform.parent.GetComponent<Container>().tagName == TagName.CharHandR ||
                    transform.parent.GetComponent<Container>().tagName == TagName.Magazin)
                {
                    return;
                }
            }

            // onGroundState wins over rotating, and the sprite is lowered by 0.48. With no
            // onGroundState and dontRotate set, the sprite is left as it is.
            if (onGroundState != null)
            {
                sr.sprite = onGroundState;
                sr.transform.localPosition = new Vector3(0, -0.48f, 0);
                sr.transform.localEulerAngles = Vector3.zero;
            }
            else if (!dontRotate)
            {
                sr.sprite = closedState;
                sr.transform.localEulerAngles = new Vector3(0, 0, -90);
            }
   
        }

        void HandleWasAccepted(Container con)
        {
            // Containers with any other tag leave the book closed.
            if (con.tagName == TagName.Empty || con.tagName == TagName.CharHandR)
            {
                if (openedState != null)
                {
                    if (sound != null)
                    {
                        SoundManager.Instance.Play(SoundManager.SoundType.Effect, sound.name);
                    }

                    sr.sprite = openedState;
                }
                else
                {
                    if (sound != null)
                    {
                        SoundManager.Instance.Play(SoundManager.SoundType.Effect, sound.name);
                    }

                    sr.enabled = false;
                    openSr.enabled = true;
                }

                sr.transform.localEulerAngles = Vector3.zero;
                bc2d.size = new Vector2(bigBoxColliderXSize, bc2d.size.y);
            }
        }
    }
}
