/*
 * Adds no members; all behaviour is inherited unchanged from ProductEnergyBuilding.
 */
namespace Alvario.MyPlanetEarth.Interactables.Buildings.EnergyBuildings
{
    public class OilPowerPlant : ProductEnergyBuilding
    {
    }
}
