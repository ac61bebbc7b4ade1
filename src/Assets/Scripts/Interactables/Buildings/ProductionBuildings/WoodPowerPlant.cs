using Alvario.MyPlanetEarth.Interactables.Buildings.EnergyBuildings;
using Alvario.MyPlanetEarth.Sounds;

namespace Alvario.MyPlanetEarth.Interactables.ProductionBuildings
{
    public class WoodPowerPlant : ProductEnergyBuilding
    {
    }
}
