/*
 * Two layout variants for building info: standard or reversed.
 */
namespace Alvario.MyPlanetEarth.Interface.Popups.Helper
{
    public enum BuildingInfoType
    {
        STANDARD,
        REVERSED
    }
}
