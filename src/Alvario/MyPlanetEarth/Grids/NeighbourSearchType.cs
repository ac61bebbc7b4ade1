namespace Alvario.MyPlanetEarth.Grids
{
    public enum NeighbourSearchType
    {
        CARDINAL,
        INTERCARDINAL
    }
}
