/*
 * Machine button that fills a GasMartCoffeeCan child. A click works only when such a can is
 * present with coffeInt below 3. It disables the machine's and the can's colliders, hides the red
 * button, plays the sound and has the can run FillCan after one second. StopMachine shows the
 * button again and stops the sound, but leaves both colliders disabled.
 */
using UnityEngine;

namespace Zalmera
{
	public class FillCoffeeCan : MonoBehaviour
	{
		public SpriteRenderer redButton;

		PickController pc;

		public AudioClip sound;
		AudioController ac;
		
		void Start()
		{

			pc = GetComponent<PickController>();

			ac = SoundManager.Instance.Init(SoundManager.SoundType.Effect, sound != null ? sound.name : "no sound", 1f, false, null, false);
			

			pc.OnMouseDown += HandleMouseDown;
		}

		void HandleMouseDown ()
		{
			if (this.GetComponentInChildren<GasMartCoffeeCan>() != null && 
			    this.GetComponentInChildren<GasMartCoffeeCan>().coffeInt < 3)
			{
                // With the collider off, the machine cannot be clicked again during a fill.
                GetComponent<BoxCollider2D>().enabled = false;
				GetComponentInChildren<GasMartCoffeeCan>().GetComponent<BoxCollider2D>().enabled = false;
				redButton.enabled = false;

				ac.Play();

				GetComponentInChildren<GasMartCoffeeCan>().Invoke("FillCan", 1f);
			}
		}
		
		public void StopMachine()
		{
			redButton.enabled = true;
			
			ac.Stop();
		}
	}
}
