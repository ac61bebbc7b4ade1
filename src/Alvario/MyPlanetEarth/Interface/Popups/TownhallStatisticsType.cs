/*
 * Seven statistic kinds the town hall popup can show.
 */
namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public enum TownhallStatisticsType
    {
        POPULATION,
        ENERGY,
        SPACE,
        FOREST,
        TRAFFIC,
        TRASH,
        CONSUMER_REQUESTS
    }
}
