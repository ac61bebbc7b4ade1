using Unity.Mathematics;

namespace Alvario.MyPlanetEarth.Helper.Placement
{
    /// <summary>
    /// Represents the layout of a road system with positions that have roads and positions without roads.
    /// Used for managing road placement and connectivity in the game world.
    /// </summary>
    public class RoadLayout
    {
        public int2[] positionsWithRoad = new int2[0];
        public int2[] positionsWithoutRoad = new int2[0];
    }
}
