/*
 * Declares the steel factory building, which adds only a serialized production effect reference.
 */
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interactables.Buildings.ProductionBuildings
{
    public class SteelFactory : ProductionBuilding
    {
        [Header("SteelFactory References")]
        [SerializeField] private GameObject ProductionEffect;
    }
}
