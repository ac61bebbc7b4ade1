/*
 * Script function that measures progress on a victory mission chosen by its MissionTitle. Execute
 * returns how far CurrentValue lies above Value. GetEventObserverTypes maps the title to the event
 * observer type for that mission.
 */
using System.Collections.Generic;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Parser
{
    public class WinConditionScriptFunction : ScriptFunction
    {
        public const string FUNCTION_NAME = "win_condition";

        private readonly string _missionType;

        public WinConditionScriptFunction(string arguments) : base(arguments)
        {
            ValidateArgument<string>(0);

            _missionType = GetArgument<string>(0);
        }

        public override float Execute()
        {
            // Find returns the first mission whose template title matches exactly; any later
            // duplicates are ignored.
            var fittingMission = MissionManager.Instance.VictoryMissionList.Find((x => x.template.MissionTitle == _missionType));

            // -9999 is returned when no victory mission has this title.
            if (fittingMission == null) return -9999f;

            // For example, CurrentValue 120 against Value 100 gives 20, and CurrentValue 80 gives
            // -20.
            return fittingMission.CurrentValue - fittingMission.Value;
        }

        public override void GetEventObserverTypes(HashSet<EventObserverType> types)
        {
            switch (_missionType)
            {
                case "WinStatSocial":
                    types.Add(EventObserverType.SOCIAL);
                    break;
                
                case "WinStatEconomy":
                    types.Add(EventObserverType.ECONOMY);
                    break;
                
                case "WinStatEcology":
                    types.Add(EventObserverType.ECOLOGY);
                    break;

                case "WinStatPopulation":
                    types.Add(EventObserverType.POPULATION);
                    break;
                
                case "WinStatPopulationNeed":
                // Both spellings map to POPULATION_NEEDS; a title not listed here adds no type.
                case "WinStatPopulationNeeds":
                    types.Add(EventObserverType.POPULATION_NEEDS);
                    break;
                
                case "WinStatImport":
                    types.Add(EventObserverType.TRADING);
                    break;
            }
        }
    }
}
