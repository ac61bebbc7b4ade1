/*
 * Pairs a script condition with a script action under an id. The action is meant to run after
 * CheckCondition returns true.
 */
using System.Collections.Generic;
using Alvario.MyPlanetEarth.Parser;

namespace Alvario.MyPlanetEarth.Manager
{
    public class GameEvent
    {
        private readonly int _id;
        private readonly ScriptToken _condition;
        private readonly ScriptToken _action;

        public int Id => _id;

        public GameEvent(int id, ScriptToken condition, ScriptToken action)
        {
            _id = id;
            _condition = condition;
            _action = action;
        }

        public bool CheckCondition()
        {
            // A missing condition or action makes the event never trigger. Execute itself does no
            // null check, so it depends on this guard being checked first.
            if (_condition == null || _action == null)
            {
                return false;
            }

            return _condition.CheckCondition();
        }

        public void Execute()
        {
            _action.Execute();
        }

        /// <summary>
        /// Only the condition contributes observer types; the action adds none.
        /// </summary>
        public void GetEventObserverTypes(HashSet<EventObserverType> types)
        {
            _condition?.GetEventObserverTypes(types);
        }
    }
}
