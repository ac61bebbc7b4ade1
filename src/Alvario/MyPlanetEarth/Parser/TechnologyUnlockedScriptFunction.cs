/*
 * Script condition that is true when the given technology id is unlocked in GameManager's
 * TechnologyUpgrades. It adds TECHNOLOGY to the collected event observer types.
 */
using System.Collections.Generic;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Parser
{
    public class TechnologyUnlockedScriptFunction : ScriptFunction
    {
        public const string FUNCTION_NAME = "technology_unlocked";

        private readonly int _technologyId;

        public TechnologyUnlockedScriptFunction(string arguments) : base(arguments)
        {
            ValidateArgument<int>(0);
            _technologyId = GetArgument<int>(0);
        }

        public override float Execute()
        {
            return ToFloat(GameManager.Instance.TechnologyUpgrades.IsTechnologyUnlocked(_technologyId));
        }

        public override void GetEventObserverTypes(HashSet<EventObserverType> types)
        {
            types.Add(EventObserverType.TECHNOLOGY);
        }
    }
}
