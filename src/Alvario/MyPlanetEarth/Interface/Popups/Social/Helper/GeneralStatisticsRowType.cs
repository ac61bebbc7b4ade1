/*
 * Names the rows of the general statistics; values are numbered from 0 in declared order, so
 * reordering changes their integer values.
 */
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Popups.Social.Helper
{
    public enum GeneralStatisticsRowType
    {
        TRAFFIC,
        FREE_SPACE,
        USED_SPACE,
        BUILDING_TOTAL_IMPACT,
        TRASH,
        FOREST,
        UNEMPLOYMENT, 
        POPULATION_SHORTAGE,
        ENERGY_SHORTAGE,
        UPGRADES
    }
}
