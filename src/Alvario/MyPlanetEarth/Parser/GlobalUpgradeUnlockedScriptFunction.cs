/*
 * The "global_upgrade_unlocked" script function checks whether the global upgrade with the given
 * id is unlocked, returns the result through ToFloat, and reports GLOBAL_UPGRADES as its observed
 * event type.
 */
using System.Collections.Generic;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Parser
{

    public class GlobalUpgradeUnlockedScriptFunction : ScriptFunction
    {

        public const string FUNCTION_NAME = "global_upgrade_unlocked";

        private readonly int _globalUpgradeId;

        public GlobalUpgradeUnlockedScriptFunction(string arguments) : base(arguments)
        {
            ValidateArgument<int>(0);
            _globalUpgradeId = GetArgument<int>(0);
        }

        public override float Execute()
        {
            return ToFloat(GameManager.Instance.GlobalUpgrades.IsGlobalUpgradeUnlocked(_globalUpgradeId));
        }

        public override void GetEventObserverTypes(HashSet<EventObserverType> types)
        {
            types.Add(EventObserverType.GLOBAL_UPGRADES);
        }

    }

}
