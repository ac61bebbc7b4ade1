/*
 * Fields of a scenario config: ids, name, start and maximum values of the three categories, start
 * money, and two feature toggles.
 */
namespace Alvario.MyPlanetEarth.IngameLevelEditor
{
    public enum ScenarioConfigDataType
    {
        SCENARIO_ID,
        CATEGORY_ID,
        SCENARIO_NAME,
        START_ECOLOGY,
        START_ECONOMY,
        START_SOCIAL,
        MAX_ECOLOGY,
        MAX_ECONOMY,
        MAX_SOCIAL,
        START_MONEY,
        REFORESTATION_ACTIVE,
        TRASH_CYCLE_ACTIVE
    }
}
