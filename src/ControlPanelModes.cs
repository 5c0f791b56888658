/*
 * A single mode button on the control panel: a click passes to ControlPanel.ToggleButton unless
 * this mode is already active. ControlPanel reads the button's animation names, stage number and
 * machine, and calls its sound and stage methods.
 */
using UnityEngine;

namespace Zalmera
{
    public class ControlPanelModes : MonoBehaviour
    {
        public int stageNr;
		public GameObject machineToActivate;
        public bool active;
        public string activateAnimationName;
        public string deactivateAnimationName;
        public string startAnimationName;
        public SpriteRenderer activeSprite;
        public bool onBottom;
        public AudioClip sound;
        
        AudioController ac;

        ControlPanel controlPanel;
        PickController pc;
        Animator anim;

        void Start ()
        {
            ac = SoundManager.Instance.Init(SoundManager.SoundType.Effect, sound ? sound.name : "no sound", 1, true, transform, true);
            pc = GetComponent<PickController> ();
            // Replaces any inspector value with the first SpriteRenderer found on this object or
            // its children.
            activeSprite = GetComponentInChildren<SpriteRenderer> ();
            controlPanel = GetComponentInParent<ControlPanel> ();
            anim = GetComponentInParent<Animator> ();
            pc.OnMouseDown += HandleMouseDown;
        }

        public void HandleMouseDown ()
        {
            // Clicking an active mode does nothing here.
            if (!active) {
                controlPanel.ToggleButton (this, onBottom);
            }
        }

        public void SetStageNrForCar (CarTest car)
        {
            // The car's WashController washingStageCount takes this mode's stage number.
            car.GetComponent<WashController> ().washingStageCount = stageNr;
        }

        public void PlaySound ()
        {
            ac.Play();
        }

        public void StopSound ()
        {            
            ac.Stop();
        }

    }
}
