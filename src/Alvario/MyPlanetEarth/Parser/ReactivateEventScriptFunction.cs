/*
 * The "reactivate_event" script function calls the event manager to reactivate the event with the
 * given id, then returns 0.
 */
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Parser
{
    public class ReactivateEventScriptFunction : ScriptFunction
    {

        public const string FUNCTION_NAME = "reactivate_event";

        private readonly int _eventId;

        public ReactivateEventScriptFunction(string arguments) : base(arguments)
        {
            ValidateArgument<int>(0);
            _eventId = GetArgument<int>(0);
        }

        public override float Execute()
        {
            GameManager.Instance.EventManager.ReactivateEvent(_eventId);
            return 0f;
        }

    }

}
