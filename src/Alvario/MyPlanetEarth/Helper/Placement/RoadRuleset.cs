/*
 * Tells whether a cell holds a road; a null cell counts as no road.
 */
using Alvario.MyPlanetEarth.Grids.Cells;
using Alvario.MyPlanetEarth.Interactables.Buildings;

namespace Alvario.MyPlanetEarth.Helper.Placement
{
    public static class RoadRuleset
    {
        public static bool IsRoadCell(BaseCell cell)
        {
            return cell != null && cell.HasPlaceable<Road>();
        }
    }
}
