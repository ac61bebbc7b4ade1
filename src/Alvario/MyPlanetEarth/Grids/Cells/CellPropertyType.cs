namespace Alvario.MyPlanetEarth.Grids.Cells
{
    public enum CellPropertyType
    {
        NEUTRAL = 0,
        BARREN = 1,
        DEEPWATER = 2
    }
}
