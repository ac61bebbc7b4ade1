using System.Collections.Generic;

namespace Alvario.MyPlanetEarth.Parser
{
    /// <summary>
    /// Abstract class representing script element that can be executed to get a value.
    /// </summary>
    public abstract class ScriptToken
    {
        public abstract float Execute();

        public bool CheckCondition()
        {
            return ToBoolean(Execute());
        }

        protected bool ToBoolean(float value)
        {
            return value >= 0.9f;
        }
        
        protected float ToFloat(bool value)
        {
            return value ? 1f : 0;
        }

        public virtual void GetEventObserverTypes(HashSet<EventObserverType> types)
        {
            types.Add(EventObserverType.NONE);
        }
    }
}
