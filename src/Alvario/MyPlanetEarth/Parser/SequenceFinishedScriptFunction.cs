/*
 * Script condition that is true when SequenceManager reports the given sequence id as finished. It
 * adds SCRIPTING to the event observer types collected from the expression.
 */
using System.Collections.Generic;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Parser
{
    public class SequenceFinishedScriptFunction : ScriptFunction
    {
        public const string FUNCTION_NAME = "sequence_finished";

        private readonly int _sequenceId;

        public SequenceFinishedScriptFunction(string arguments) : base(arguments)
        {
            // The sequence id is a required integer argument.
            ValidateArgument<int>(0);
            _sequenceId = GetArgument<int>(0);
        }

        public override float Execute()
        {
            return ToFloat(GameManager.Instance.SequenceManager.IsSequenceFinished(_sequenceId));
        }

        public override void GetEventObserverTypes(HashSet<EventObserverType> types)
        {
            types.Add(EventObserverType.SCRIPTING);
        }
    }
}
