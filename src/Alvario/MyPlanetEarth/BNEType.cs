/*
 * The three categories: ecology, social and economy.
 */
namespace Alvario.MyPlanetEarth
{
    public enum BNEType
    {
        ECOLOGY,
        SOCIAL,
        ECONOMY
    }
}
