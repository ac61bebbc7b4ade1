/*
 * Declares the TextilFactory building, which adds only an inspector-assigned production effect
 * object to ProductionBuilding.
 */
using UnityEngine;
using Alvario.MyPlanetEarth.Configuration.Templates;

namespace Alvario.MyPlanetEarth.Interactables.Buildings.ProductionBuildings
{
    public class TextilFactory : ProductionBuilding
    {
        [Header("TextilFactory References")]
        [SerializeField] private GameObject ProductionEffect;
    }
}
