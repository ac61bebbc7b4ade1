namespace Alvario.MyPlanetEarth.Grids
{
    public enum PlacementValidationResult
    {
        VALID,
        OUT_OF_GRID,
        WRONG_LAYER,
        OCCUPIED
    }
}
