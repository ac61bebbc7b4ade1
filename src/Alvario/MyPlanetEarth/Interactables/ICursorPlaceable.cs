/*
 * Contract for placeables that can check whether the player's money covers their price.
 */
namespace Alvario.MyPlanetEarth.Interactables
{
    public interface ICursorPlaceable
    {
        bool CheckCurrency();
    }
}
