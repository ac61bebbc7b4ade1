/*
 * Script function whose Execute starts the given sequence through SequenceManager as a side effect
 * and always returns 1; it adds no event observer types.
 */
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Parser
{
    public class StartSequenceScriptFunction : ScriptFunction
    {
        public const string FUNCTION_NAME = "start_sequence";

        private readonly int _sequenceId;

        public StartSequenceScriptFunction(string arguments) : base(arguments)
        {
            ValidateArgument<int>(0);
            _sequenceId = GetArgument<int>(0);
        }

        public override float Execute()
        {
            GameManager.Instance.SequenceManager.StartSequence(_sequenceId);
            return 1;
        }
    }
}
