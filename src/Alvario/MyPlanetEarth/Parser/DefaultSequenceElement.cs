/*
 * Wraps any ScriptToken as a sequence step: on start it runs the token once, discards its float
 * result, and advances at once.
 */
namespace Alvario.MyPlanetEarth.Parser
{
    public class DefaultSequenceElement : SequenceElement
    {
        private ScriptToken _scriptToken;
        
        public DefaultSequenceElement(ScriptToken scriptToken, string arguments = "") : base(arguments)
        {
            _scriptToken = scriptToken;
        }

        public override void OnSequenceStart(Sequence sequence)
        {
            base.OnSequenceStart(sequence);
            
            _scriptToken.Execute();
            
            OnSequenceFinish();
        }
    }
}
