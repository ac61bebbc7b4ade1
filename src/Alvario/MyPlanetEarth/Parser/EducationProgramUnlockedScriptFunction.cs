/*
 * The "education_program_unlocked" script function asks the game manager whether a given education
 * program is unlocked and converts the answer with the base class's ToFloat. It reports
 * EDUCATION_PROGRAM as its observed event type.
 */
using System.Collections.Generic;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Parser
{

    public class EducationProgramUnlockedScriptFunction : ScriptFunction
    {

        public const string FUNCTION_NAME = "education_program_unlocked";

        private readonly int _educationProgramId;

        public EducationProgramUnlockedScriptFunction(string arguments) : base(arguments)
        {
            ValidateArgument<int>(0);
            _educationProgramId = GetArgument<int>(0);
        }

        public override float Execute()
        {
            return ToFloat(GameManager.Instance.EducationProgramUpgrades.IsEducationProgramUnlocked(_educationProgramId));
        }

        public override void GetEventObserverTypes(HashSet<EventObserverType> types)
        {
            types.Add(EventObserverType.EDUCATION_PROGRAM);
        }

    }

}
