/*
 * Maps a placement result to the translation key of its error message. VALID, or any other value,
 * gives an empty string.
 */
namespace Alvario.MyPlanetEarth.Grids
{
    public static class PlacementValidationResultExtensions
    {
        public static string GetTranslationKey(this PlacementValidationResult result)
        {
            switch (result)
            {
                case PlacementValidationResult.OUT_OF_GRID:
                    return "placingErrorOutOfGrid";
                case PlacementValidationResult.WRONG_LAYER:
                    return "placingErrorWrongGround";
                case PlacementValidationResult.OCCUPIED:
                    return "placingErrorOccupied";
                default:
                    return string.Empty;
            }
        }
    }
}
