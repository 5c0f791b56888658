using System.Collections.Generic;
using UnityEngine;

namespace Zalmera
{
    /// <summary>
    /// Dealership sale area, parent of CarManager's left and right car slots.
    /// </summary>
    public class CarSlots : MonoBehaviour
    {
        /// <summary>
        /// Cars parked in the sale slots; CarTest adds a car when it snaps into a slot and removes
        /// the one it displaces.
        /// </summary>
        public List<CarTest> carsForSelling = new List<CarTest>();
        /// <summary>
        /// Cars that CarSender took off the road and made purchasable again.
        /// </summary>
        public List<CarTest> unPurchasedCars = new List<CarTest>();
    }
}
