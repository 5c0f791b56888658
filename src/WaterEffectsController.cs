using UnityEngine;

namespace Zalmera
{
    /// <summary>
    /// Sits on each car (or a child of it). SprinkleMachine calls StopWaterEffects by name 30 s
    /// after it turned the car's water on.
    /// </summary>
    public class WaterEffectsController : MonoBehaviour
    {
        public void StopWaterEffects()
        {
            foreach (ParticleSystem ps in GetComponentInParent<CarTest>().waterEffects.GetComponentsInChildren<ParticleSystem>())
            {
                ps.Stop();
            }
        }
    }
}
