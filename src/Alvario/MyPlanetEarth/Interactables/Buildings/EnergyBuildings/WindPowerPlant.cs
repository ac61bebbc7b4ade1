/*
 * Adds no members; it inherits popup and save handling from AutomaticEnergyBuilding.
 */
namespace Alvario.MyPlanetEarth.Interactables.Buildings.EnergyBuildings
{
    public class WindPowerPlant : AutomaticEnergyBuilding
    {
    }
}
