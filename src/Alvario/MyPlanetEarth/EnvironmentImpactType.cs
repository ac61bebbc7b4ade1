/*
 * Kinds of environment impact: space use, forest, unemployment, population and energy shortages,
 * trash, traffic.
 */
namespace Alvario.MyPlanetEarth
{
    public enum EnvironmentImpactType
    {
        UNUSED_SPACE,
        USED_SPACE,
        FOREST,
        UNEMPLOYMENT,
        POPULATION_SHORTAGE,
        ENERGY_SHORTAGE,
        TRASH,
        TRAFFIC
    }
}
