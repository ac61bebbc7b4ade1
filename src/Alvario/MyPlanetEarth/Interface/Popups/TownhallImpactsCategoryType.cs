/*
 * Seven impact categories the town hall popup can list, from energy to environment.
 */
namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public enum TownhallImpactsCategoryType
    {
        ENERGY,
        RESOURCE,
        PRODUCTION,
        HOUSE,
        RECYCLING,
        SOCIAL,
        ENVIRONMENT
    }
}
