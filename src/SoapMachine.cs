/*
 * Runs the soap dispenser. A soap placed in its container sets the meter, bar sprite and bubble
 * material, removing the soap clears them, and each UsingSoap call spends one meter step.
 * StartPlayBubbleEffects plays the machine's bubbles for 4 seconds and, in four timed groups,
 * replaces the car's soap particles with copies that use the current soap's material. The green
 * light stays on above one step, blinks at exactly one and is off at zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Zalmera
{
    public class SoapMachine : MonoBehaviour
    {
        public SpriteRenderer[] soapMeterSprites;
        public ParticleSystem[] bubbleEffects;
        public SpriteRenderer greenLight;
        public SpriteRenderer soapBar;
        public int currentState;
        public Transform carSocket;
        Container con;
        CarWashSoap currentSoap;
        /// <summary>
        /// Blocks a second PlayBubbleEffects run during the 4 seconds one is active.
        /// </summary>
        bool coroutineStarted;
        CarTest car;

        void Start()
        {
            con = GetComponentInChildren<Container>();
            // Starts at the full meter count. A soap already in the container is taken from its
            // first child.
            currentState = soapMeterSprites.Length;
            if(!con.IsEmpty)
            {
                currentSoap = con.transform.GetChild(0).GetComponent<CarWashSoap>();
            }
            con.OnReceivedObject += HandleReceivedObject;
            con.OnRemovedObject += HandleRemovedObject;
        }

        void HandleRemovedObject (PickController pc)
        {
            // CancelInvoke also ends the green-light blink chain.
            CancelInvoke();
            greenLight.enabled = false;
            soapBar.enabled = false;
            currentState = 0;
            foreach (SpriteRenderer spriteRenderer in soapMeterSprites)
            {
                spriteRenderer.enabled = false;
            }
        }

        public void HandleReceivedObject(PickController pc)
        {
            currentSoap = pc.GetComponent<CarWashSoap>();
            foreach(SpriteRenderer spriteRenderer in soapMeterSprites)
            {
                spriteRenderer.sprite = currentSoap.barColor;
                spriteRenderer.enabled = false;
            }
            // Lights the first remainingColorNr meter sprites. The count must not exceed
            // soapMeterSprites.Length or the index goes out of range. Example: 3 left on a
            // 5-sprite meter lights indices 0 to 2.
            for (int i = 0; i < currentSoap.remainingColorNr; i++)
            {
                soapMeterSprites[i].enabled = true;
            }
            currentState = currentSoap.remainingColorNr;
			if (currentSoap.remainingColorNr > 0) {
				soapBar.enabled = true;
			}
			// The bar sprite is assigned even when the soap is empty; the bar just stays hidden
			// then.
			soapBar.sprite = currentSoap.bigBarColor;
			StartCoroutine( changeMaterialWithDelay(pc) );
            
            HandleGreenLightBlinking();
        }

        public void UsingSoap()
        {
            // Example: 3 left becomes 2, and sprite index 2, the topmost lit one, is hidden.
            // Callers must check currentState > 0 first, as ControlPanel does, because at 0 the
            // index would be -1.
            currentSoap.remainingColorNr--;
            currentState = currentSoap.remainingColorNr;
            soapMeterSprites[currentState].enabled = false;
            HandleGreenLightBlinking();
            if(currentState == 0)
            {
                soapBar.enabled = false;
                currentSoap.makeSoapEmpty();
            }
        }

        public void StartPlayBubbleEffects()
        {
            car = carSocket.GetComponentInChildren<CarTest>();
            StartCoroutine(PlayCarBubble());
            StartCoroutine(PlayBubbleEffects());
        }

        IEnumerator PlayBubbleEffects()
        {
            if(!coroutineStarted)
            {
                // The container refuses new objects, so the soap cannot be swapped while bubbles
                // play.
                con.DoNotAcceptAnything = true;
                coroutineStarted = true;
                foreach (ParticleSystem ps in bubbleEffects)
                {
                    ps.Play();
                }
                yield return new WaitForSeconds(4f);
                foreach (ParticleSystem ps in bubbleEffects)
                {
                    ps.Stop();
                }
                coroutineStarted = false;
                con.DoNotAcceptAnything = false;
            }

            

        }
        /// <summary>
        /// Works through the car's four soapEffects groups, 0.5 seconds apart. Each particle system
        /// is stopped and replaced by a clone at the same place under the same parent, recoloured
        /// with the current soap's material. The original is destroyed once its particles have
        /// lived out. Clones stay in the groups, so the next run clones them in turn.
        /// </summary>
        IEnumerator PlayCarBubble()
        {
            car.soapIsOn = true;
            foreach (ParticleSystem ps in car.soapEffects.GetChild(0).GetComponentsInChildren<ParticleSystem>())
            {
                ps.Stop();
                GameObject newPsGo = Instantiate(ps.gameObject, ps.transform.position, Quaternion.identity, ps.transform.parent);
                ChanegPsMaterial(newPsGo.GetComponent<ParticleSystem>());
                newPsGo.GetComponent<ParticleSystem>().Play();
                StartCoroutine(DestroyPsGo(ps));
            }
            yield return new WaitForSeconds(0.5f);
            foreach (ParticleSystem ps in car.soapEffects.GetChild(1).GetComponentsInChildren<ParticleSystem>())
            {
                ps.Stop();
                GameObject newPsGo = Instantiate(ps.gameObject, ps.transform.position, Quaternion.identity, ps.transform.parent);
                ChanegPsMaterial(newPsGo.GetComponent<ParticleSystem>());
                newPsGo.GetComponent<ParticleSystem>().Play();
                StartCoroutine(DestroyPsGo(ps));
            }
			yield return new WaitForSeconds (0.5f);
            foreach (ParticleSystem ps in car.soapEffects.GetChild(2).GetComponentsInChildren<ParticleSystem>())
            {
                ps.Stop();
                GameObject newPsGo = Instantiate(ps.gameObject, ps.transform.position, Quaternion.identity, ps.transform.parent);
                ChanegPsMaterial(newPsGo.GetComponent<ParticleSystem>());
                newPsGo.GetComponent<ParticleSystem>().Play();
                StartCoroutine(DestroyPsGo(ps));
            }
			yield return new WaitForSeconds (0.5f);
            foreach (ParticleSystem ps in car.soapEffects.GetChild(3).GetComponentsInChildren<ParticleSystem>())
            {
                ps.Stop();
                GameObject newPsGo= Instantiate(ps.gameObject, ps.transform.position, Quaternion.identity, ps.transform.parent);
                ChanegPsMaterial(newPsGo.GetComponent<ParticleSystem>());
                newPsGo.GetComponent<ParticleSystem>().Play();
                StartCoroutine(DestroyPsGo(ps));
            }
            yield return new WaitForSeconds(1f);
        }

        void HandleGreenLightBlinking()
        {
            // At exactly one step left the blink chain starts. Zero and higher counts cancel it
            // and set the light off or steady on.
            if (currentState == 1)
            {
                GreenLightBlinking();
            }
            else if (currentState == 0)
            {
                CancelInvoke();
                greenLight.enabled = false;
            }
            else if (currentState > 1)
            {
                CancelInvoke();
                greenLight.enabled = true;
            }
        }

        /// <summary>
        /// GreenLightBlinking and GreenLightBlinking2 schedule each other every 0.5 seconds. Only
        /// the CancelInvoke calls in HandleGreenLightBlinking or HandleRemovedObject stop them.
        /// </summary>
        void GreenLightBlinking()
        {
            greenLight.enabled = false;

            Invoke("GreenLightBlinking2", 0.5f);
        }

        void GreenLightBlinking2()
        {
            greenLight.enabled = true;

            Invoke("GreenLightBlinking", 0.5f);
        }

        /// <summary>
        /// Waits 0.5 seconds, then gives every particle system under the machine the received
        /// soap's bubble material. The renderer on a ParticleSystem object is a
        /// ParticleSystemRenderer, so the cast holds.
        /// </summary>
        IEnumerator changeMaterialWithDelay(PickController pc)
		{
			yield return new WaitForSeconds (0.5f);
			foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem> ()) {
				ParticleSystemRenderer psr = (ParticleSystemRenderer)ps.GetComponent<Renderer> ();
				psr.material = pc.GetComponent<CarWashSoap> ().bubbleMaterial;
			}
		}

        void ChanegPsMaterial(ParticleSystem ps)
        {
            ParticleSystemRenderer psr = (ParticleSystemRenderer)ps.GetComponent<Renderer>();
            psr.material = currentSoap.bubbleMaterial;
        }

        IEnumerator DestroyPsGo(ParticleSystem ps)
        {
            // Stop lets particles already emitted finish, so waiting the start lifetime removes
            // the original after they have faded.
            yield return new WaitForSeconds(ps.startLifetime);
            Destroy(ps.gameObject);
        }

    }
}
