/*
 * Declares the furniture factory building, which adds only an inspector-set production effect
 * object to ProductionBuilding.
 */
using UnityEngine;
using Alvario.MyPlanetEarth.Configuration.Templates;

namespace Alvario.MyPlanetEarth.Interactables.Buildings.ProductionBuildings
{
    public class FurnitureFactory : ProductionBuilding
    {

        [Header("FurnitureFactory References")]
        [SerializeField] private GameObject ProductionEffect;
    }
}
