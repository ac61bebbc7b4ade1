/*
 * Declares the plastic factory building, with one inspector-set production effect object.
 */
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interactables.Buildings.ProductionBuildings
{
    public class PlasticFactory : ProductionBuilding
    {
        [Header("PlasticFactory References")]
        [SerializeField] private GameObject ProductionEffect;
    }
}
