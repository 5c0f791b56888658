/*
 * Runs the dryer: all of its own particle systems play for 4 seconds. If a car is parked in the
 * socket, the car's water effects are turned off in four groups half a second apart, while the
 * matching sparkle effects start. After the fourth group, control passes to the car's StopSparkles
 * component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Zalmera
{
    public class DryingMachine : MonoBehaviour
    {
        public Transform carSocket;
        CarTest car;

        void Start()
        {

        }

        public void StartWindEffects()
        {
            StartCoroutine(PlayWindEffects());
            // With no car, only the dryer's own effects run and the car field keeps its last
            // value.
            if(carSocket.childCount > 0)
            {
                car = carSocket.GetComponentInChildren<CarTest>();
                StartCoroutine( StopCarBubble() );
            }
        }

        IEnumerator PlayWindEffects()
        {
            foreach(ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
            {
                ps.Play();
            }
            yield return new WaitForSeconds(4f);
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
            {
                ps.Stop();
            }
        }
        /// <summary>
        /// Expects waterEffects and sparkleEffects to each have at least four children, indexed 0
        /// to 3. For group i, the water stops and the sparkles start together, at 0, 0.5, 1.0 and
        /// 1.5 seconds.
        /// </summary>
        IEnumerator StopCarBubble()
        {
            foreach (ParticleSystem ps in car.waterEffects.GetChild(0).GetComponentsInChildren<ParticleSystem>())
            {
                ps.Stop();
            }
            foreach (ParticleSystem ps in car.sparkleEffects.GetChild(0).GetComponentsInChildren<ParticleSystem>())
            {
                ps.Play();
            }
			yield return new WaitForSeconds (0.5f);
            foreach (ParticleSystem ps in car.waterEffects.GetChild(1).GetComponentsInChildren<ParticleSystem>())
            {
                ps.Stop();
            }
            foreach (ParticleSystem ps in car.sparkleEffects.GetChild(1).GetComponentsInChildren<ParticleSystem>())
            {
                ps.Play();
            }
			yield return new WaitForSeconds (0.5f);
            foreach (ParticleSystem ps in car.waterEffects.GetChild(2).GetComponentsInChildren<ParticleSystem>())
            {
                ps.Stop();
            }
            foreach (ParticleSystem ps in car.sparkleEffects.GetChild(2).GetComponentsInChildren<ParticleSystem>())
            {
                ps.Play();
            }
			yield return new WaitForSeconds (0.5f);
            foreach (ParticleSystem ps in car.waterEffects.GetChild(3).GetComponentsInChildren<ParticleSystem>())
            {
                ps.Stop();
            }
            foreach (ParticleSystem ps in car.sparkleEffects.GetChild(3).GetComponentsInChildren<ParticleSystem>())
            {
                ps.Play();
            }
            // Called right after the fourth group starts, with no wait.
            car.sparkleEffects.GetComponent<StopSparkles>().CallStopSparkleEffect();
        }
    }
}
