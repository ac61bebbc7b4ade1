/*
 * Sequence step that closes the dialogue UI. This step never calls OnSequenceFinish itself; the
 * sequence advances only when Close invokes the callback it is handed.
 */
using Alvario.MyPlanetEarth.Interface.GUI;
using Alvario.MyPlanetEarth.Interface.Popups;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Parser
{
    public class CloseDialogueSequenceElement : SequenceElement
    {
        public const string FUNCTION_NAME = "close_dialogue";

        public CloseDialogueSequenceElement(string arguments) : base(arguments)
        {
        }

        public override void OnSequenceStart(Sequence sequence)
        {
            base.OnSequenceStart(sequence);
            HUD.Instance.DialogueUI.Close(OnSequenceFinish);
        }
    }
}
