/*
 * A wood power plant type that takes all its behaviour unchanged from ProductEnergyBuilding.
 */
using Alvario.MyPlanetEarth.Interactables.Buildings.EnergyBuildings;

namespace Alvario.MyPlanetEarth.Interactables.ProductionBuildings
{
    public class WoodPowerPlant : ProductEnergyBuilding
    {
    }
}
