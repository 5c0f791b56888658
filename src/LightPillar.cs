/*
 * Breaks a light after a set number of clicks and repairs it 25 seconds later. Each click while
 * the light works lowers clickCount and plays a switch sound. The click that reaches zero shows
 * the broken sprite, turns the light off, spawns the optional particle effect at the pointer, and
 * 0.1 s later closes and locks the ToggleAnimation. WorkingAgain unlocks it and restores the
 * starting count saved in Start.
 */
using UnityEngine;

namespace Zalmera
{
    public class LightPillar : MonoBehaviour
    {
        public SpriteRenderer spriteRenderer;
        public SpriteRenderer lightSr;
        public ParticleSystem effect;
        public AudioClip switchSound;
        public AudioClip brakeSound;
        public float xRotation;
        PickController pc;
        public int clickCount;
        ToggleAnimation ta;
        int clickCountOnStart;
        // Start is called before the first frame update
        void Start()
        {
            ta = GetComponent<ToggleAnimation>();
            clickCountOnStart = clickCount;
            // Overwrites any inspector value with the first SpriteRenderer found on this object or
            // its children.
            spriteRenderer = GetComponentInChildren<SpriteRenderer>();
            pc = GetComponent<PickController>();
            pc.OnMouseDown += HandleMouseDown;
        }

        bool isWorking = true;
        void HandleMouseDown()
        {
            if (isWorking)
            {
                clickCount--;
                // Breaks only when the count reaches exactly zero: for example, a count of 3 gives
                // two switch sounds and breaks on the third click.
                if (clickCount == 0)
                {
                    spriteRenderer.enabled = true;
                    isWorking = false;
                    lightSr.enabled = false;
                    Invoke("WorkingAgain", 25);
                    if (null != effect)
                    {
                        // Changes the effect prefab's renderer before Instantiate, so the copy
                        // draws one order above the pillar on the same sorting layer.
                        effect.GetComponent<ParticleSystemRenderer>().sortingOrder = spriteRenderer.sortingOrder + 1;
                        effect.GetComponent<ParticleSystemRenderer>().sortingLayerName = spriteRenderer.sortingLayerName;
                        Instantiate(effect, new Vector3(InputManager.Instance.GetMousePosition.x, InputManager.Instance.GetMousePosition.y, 0), Quaternion.Euler(xRotation, 0, 0), transform);

                        SoundManager.Instance.Play(SoundManager.SoundType.Effect, brakeSound.name);
                    }


                    Invoke("TurnOff", .1f);
                }
                else
                {
                    SoundManager.Instance.Play(SoundManager.SoundType.Effect, switchSound.name);
                }

            }
        }

        void WorkingAgain()
        {
            isWorking = true;
            ta.dontAnimate = false;
            lightSr.enabled = true;
            clickCount = clickCountOnStart;
            spriteRenderer.enabled = false;
        }

        void TurnOff()
        {
            if (!ta.closed)
                ta.HandleMouseDown();
            ta.dontAnimate = true;
        }
    }
}
