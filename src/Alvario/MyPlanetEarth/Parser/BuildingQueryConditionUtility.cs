/*
 * Converts script text into a BuildingQueryCondition and applies that condition as a filter over a
 * building sequence. FromValue maps unknown strings to None. Apply filters only for
 * FieldsBuildable and passes every other condition through unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interactables.Buildings.ResourceBuildings;

namespace Alvario.MyPlanetEarth.Parser
{
    public static class BuildingQueryConditionUtility
    {
        public static BuildingQueryCondition FromValue(string value)
        {
            switch (value)
            {
                case "fields_buildable":
                {
                    return BuildingQueryCondition.FieldsBuildable;
                }
                default:
                {
                    return BuildingQueryCondition.None;
                }
            }
        }

        public static IEnumerable<Building> Apply(this BuildingQueryCondition condition, IEnumerable<Building> buildings)
        {
            switch (condition)
            {
                case BuildingQueryCondition.FieldsBuildable:
                {
                    return ApplyFieldsBuildable(buildings);
                }
            }
            return buildings;
        }

        /// <summary>
        /// A null input returns null. Otherwise the filter keeps Plantfarm instances whose
        /// CheckFieldsPlaceable is true. The query is deferred, so that check runs when the result
        /// is enumerated, not here.
        /// </summary>
        private static IEnumerable<Building> ApplyFieldsBuildable(IEnumerable<Building> buildings)
        {
            if (null == buildings) { return null; }
            return from Building x in buildings
                   where x is Plantfarm && ( x as Plantfarm ).CheckFieldsPlaceable()
                   select x;
        }
    }
}
