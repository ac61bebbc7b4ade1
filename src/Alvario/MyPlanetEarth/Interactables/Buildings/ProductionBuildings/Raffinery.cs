/*
 * Declares the Raffinery building, which holds only a serialized production effect object.
 */
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interactables.Buildings.ProductionBuildings
{
    public class Raffinery : ProductionBuilding
    {
        [Header("Raffinery References")]
        [SerializeField] private GameObject ProductionEffect;
    }
}
