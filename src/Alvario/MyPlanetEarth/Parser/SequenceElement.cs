/*
 * Base for script functions that act as sequence steps. Execute does nothing and returns 0; the
 * work happens between OnSequenceStart and OnSequenceFinish.
 */
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Parser
{
    public abstract class SequenceElement : ScriptFunction
    {
        private Sequence _sequence;
        
        public SequenceElement(string arguments) : base(arguments) { }

        public override float Execute()
        {
            return 0;
        }

        /// <summary>
        /// Overrides must call this first, because it stores the sequence that OnSequenceFinish
        /// advances.
        /// </summary>
        public virtual void OnSequenceStart(Sequence sequence)
        {
            _sequence = sequence;
        }

        public virtual void OnSequenceFinish()
        {
            if (_sequence == null) return;
            _sequence.StartNext();
        }
    }
}
