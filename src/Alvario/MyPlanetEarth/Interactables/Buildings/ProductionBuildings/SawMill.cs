/*
 * Declares the saw mill building, with no members beyond ProductionBuilding.
 */
using UnityEngine;
using Alvario.MyPlanetEarth.Configuration.Templates;

namespace Alvario.MyPlanetEarth.Interactables.Buildings.ProductionBuildings
{
    public class SawMill : ProductionBuilding
    {
    }
}
