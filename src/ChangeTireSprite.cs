using UnityEngine;

namespace Zalmera
{
    /// <summary>
    /// Marker on a car or one of its parents: with it, a towed car's flat tyre switches between
    /// its ground and air shapes whichever side is shown (CarTest.TireLiftInAir).
    /// </summary>
    public class ChangeTireSprite : MonoBehaviour
    {
    }
}
