/*
 * Why a placement runs: editing the map or buying from the shop.
 */
namespace Alvario.MyPlanetEarth.Input
{
    public enum PlacementContextType
    {
        EDIT_MAP,
        BUY_FROM_SHOP
    }
}
