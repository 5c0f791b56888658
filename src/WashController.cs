using UnityEngine;

namespace Zalmera
{
    /// <summary>
    /// Keeps the car's progress through the car wash, so its wash look (soap, water, sparkles) can be
    /// put back when the car comes back into the car-wash room.
    /// </summary>
    public class WashController : MonoBehaviour
    {
        /// <summary>
        /// Stage number of the last panel button pressed for this car (ControlPanelModes.SetStageNrForCar);
        /// 0 when the car got dirty again (DirtController.EnableDirt).
        /// </summary>
        public int washingStageCount;

        /// <summary>
        /// Replays stages 1 to washingStageCount in order, each as its machine leaves the car's
        /// effects: soap turns the soap on; the sprinkler turns the soap off and the water on; the
        /// dryer turns the water off and the sparkles on; the scrubber leaves them as they were.
        /// </summary>
        public void SetMatchingState()
        {
            CarTest car = GetComponent<CarTest>();
            bool soap = false, water = false, sparkle = false;

            // The car's scrubber button is one of the panel's buttons (MoveCar sets its animation
            // just before calling this), so the panel tells which machine each stage runs.
            ControlPanelModes[] buttons = car.scrubberMachine.GetComponentInParent<ControlPanel>().GetComponentsInChildren<ControlPanelModes>();
            for (int stage = 1; stage <= washingStageCount; stage++)
            {
                foreach (ControlPanelModes button in buttons)
                {
                    if (button.stageNr != stage)
                        continue;
                    if (button.machineToActivate.GetComponent<SoapMachine>() != null)
                    {
                        soap = true;
                    }
                    else if (button.machineToActivate.GetComponent<SprinkleMachine>() != null)
                    {
                        soap = false;
                        water = true;
                    }
                    else if (button.machineToActivate.GetComponent<DryingMachine>() != null)
                    {
                        water = false;
                        sparkle = true;
                    }
                }
            }

            car.soapIsOn = soap;
            PlayOrStop(car.soapEffects, soap);
            PlayOrStop(car.waterEffects, water);
            PlayOrStop(car.sparkleEffects, sparkle);

            // Water and sparkles end on the same timers the sprinkler and the dryer start.
            if (water)
            {
                WaterEffectsController waterController = GetComponentInChildren<WaterEffectsController>();
                waterController.CancelInvoke();
                waterController.Invoke("StopWaterEffects", 30f);
            }
            if (sparkle)
            {
                car.sparkleEffects.GetComponent<StopSparkles>().CallStopSparkleEffect();
            }
        }

        void PlayOrStop(Transform effects, bool play)
        {
            foreach (ParticleSystem ps in effects.GetComponentsInChildren<ParticleSystem>())
            {
                if (play)
                    ps.Play();
                else
                    ps.Stop();
            }
        }
    }
}
