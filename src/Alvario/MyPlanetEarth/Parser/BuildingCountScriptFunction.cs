/*
 * The "building_count" script function counts the buildings with a given id, optionally narrows
 * them with a named query condition, and returns the count as a float. It reports BUILDING as the
 * event type it depends on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Parser
{

    public class BuildingCountScriptFunction : ScriptFunction
    {

        public const string FUNCTION_NAME = "building_count";

        private readonly int _buildingId;
        private readonly BuildingQueryCondition _queryCondition;

        public BuildingCountScriptFunction(string arguments) : base(arguments)
        {
            ValidateArgument<int>(0);
            _buildingId = GetArgument<int>(0);
            // The second argument is optional. When it is missing or null, _queryCondition keeps
            // the enum's default zero value.
            if (!HasArgument(1))
            {
                return;
            }
            ValidateArgument<string>(1);
            string value = GetArgument<string>(1);
            if (value == null)
            {
                return;
            }
            _queryCondition = BuildingQueryConditionUtility.FromValue(value);
        }

        public override float Execute()
        {
            IEnumerable<Building> buildings = BuildingManager.Instance.GetBuildings(_buildingId);
            // Apply is the extension method in BuildingQueryConditionUtility. Conditions it does
            // not handle return the sequence unchanged.
            buildings = _queryCondition.Apply(buildings);
            return buildings.Count();
        }

        public override void GetEventObserverTypes(HashSet<EventObserverType> types)
        {
            types.Add(EventObserverType.BUILDING);
        }

    }

}
