namespace Alvario.MyPlanetEarth.Grids
{
    public enum MapResourceType
    {
        NONE,
        WOOD,
        STONE
    }
}
