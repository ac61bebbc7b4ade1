/*
 * Resource building tied to wood map resources, inheriting everything else from ResourceBuilding.
 */
using Alvario.MyPlanetEarth.Grids;

namespace Alvario.MyPlanetEarth.Interactables.Buildings.ResourceBuildings
{
    public class Lumberjack : ResourceBuilding
    {
        protected override MapResourceType GetRequiredMapResourceType() => MapResourceType.WOOD;
    }
}
