using System;

namespace Alvario.MyPlanetEarth.Grids.Cells
{
    [Flags]
    public enum CellLayerType
    {
        LAND = 1,
        WATER = 2,
        FORBIDDEN = 4
    }
}
