/*
 * The "building_storage_full" script function counts the buildings with a given id whose internal
 * storage is full, and reports INTERNAL_STORAGE as its observed event type.
 */
using System.Collections.Generic;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interactables.Buildings;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Parser
{

    public class BuildingStorageFullScriptFunction : ScriptFunction
    {

        public const string FUNCTION_NAME = "building_storage_full";

        private readonly int _buildingId;

        public BuildingStorageFullScriptFunction(string arguments) : base(arguments)
        {
            ValidateArgument<int>(0);
            _buildingId = GetArgument<int>(0);
        }

        public override float Execute()
        {
            List<Building> buildings = BuildingManager.Instance.GetBuildings(_buildingId);
            int totalFullStorages = 0;
            buildings.ForEach(building =>
            {
                // Buildings that are not a ProcessBuilding become null through the as cast and are
                // skipped. For example, three matching buildings, two of them ProcessBuildings
                // with one full storage, give 1.
                ProcessBuilding processBuilding = building as ProcessBuilding;
                if (processBuilding != null && processBuilding.Storage.IsFull)
                {
                    totalFullStorages++;
                }
            });
            // The int count is converted implicitly to the float that Execute returns.
            return totalFullStorages;
        }

        public override void GetEventObserverTypes(HashSet<EventObserverType> types)
        {
            types.Add(EventObserverType.INTERNAL_STORAGE);
        }

    }

}
