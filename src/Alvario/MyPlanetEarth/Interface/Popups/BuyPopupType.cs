/*
 * Names the three kinds of purchase a buy popup can handle.
 */
namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public enum BuyPopupType
    {
        BUILDING,
        FIELD,
        FOREST_PATCH
    }
}
