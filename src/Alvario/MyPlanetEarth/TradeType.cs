/*
 * The two trade directions that key offers, processes and prices.
 */
namespace Alvario.MyPlanetEarth
{
    public enum TradeType
    {
        IMPORT,
        EXPORT
    }
}
