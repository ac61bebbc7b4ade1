/*
 * The "event_finished" script function converts the event manager's finished flag for the given
 * event id with ToFloat. It does not override GetEventObserverTypes.
 */
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Parser
{
    public class EventFinishedScriptFunction : ScriptFunction
    {

        public const string FUNCTION_NAME = "event_finished";

        private readonly int _eventId;

        public EventFinishedScriptFunction(string arguments) : base(arguments)
        {
            ValidateArgument<int>(0);
            _eventId = GetArgument<int>(0);
        }

        public override float Execute()
        {
            return ToFloat(GameManager.Instance.EventManager.IsEventFinished(_eventId));
        }

    }

}
