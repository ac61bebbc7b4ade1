/*
 * Script function that counts the buildings with a given upgrade unlocked, and adds UPGRADES to
 * the collected event observer types.
 */
using System.Collections.Generic;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Parser
{
    public class UpgradesUnlockedScriptFunction : ScriptFunction
    {
        public const string FUNCTION_NAME = "upgrades_unlocked";

        private readonly int _upgradeId;

        public UpgradesUnlockedScriptFunction(string arguments) : base(arguments)
        {
            ValidateArgument<int>(0);
            _upgradeId = GetArgument<int>(0);
        }

        public override float Execute()
        {
            var countUnlocked = 0;
            foreach (var building in BuildingManager.Instance.GetBuildings())
            {
                if (building.UpgradeState.IsUpgradeUnlocked(_upgradeId)) countUnlocked++;
            }

            // The result is a count, not a flag: three buildings of which two have the upgrade
            // give 2, and no buildings give 0. Comparison operators can then test it against a
            // threshold.
            return countUnlocked;
        }

        public override void GetEventObserverTypes(HashSet<EventObserverType> types)
        {
            types.Add(EventObserverType.UPGRADES);
        }
    }
}
