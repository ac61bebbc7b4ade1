/*
 * Sequence step that writes a character's line in the dialogue UI and advances when the UI's
 * continue handler fires.
 */
using Alvario.MyPlanetEarth.Interface.GUI;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Parser
{
    public class WriteDialogueSequenceElement : SequenceElement
    {
        public const string FUNCTION_NAME = "write_dialogue";

        private readonly int _characterId;
        private readonly string _text;

        public WriteDialogueSequenceElement(string arguments) : base(arguments)
        {
            // Both arguments are required: the character id first, then the text.
            ValidateArgument<int>(0);
            _characterId = GetArgument<int>(0);
            
            ValidateArgument<string>(1);
            _text = GetArgument<string>(1);
        }

        public override void OnSequenceStart(Sequence sequence)
        {
            base.OnSequenceStart(sequence);
            
            HUD.Instance.DialogueUI.WriteDialogue(_characterId, _text);
            HUD.Instance.DialogueUI.SetOnContinue(OnSequenceFinish);
        }

        public override void OnSequenceFinish()
        {
            // Clearing the handler first means a later continue no longer reaches this finished
            // step.
            HUD.Instance.DialogueUI.SetOnContinue(null);
            base.OnSequenceFinish();
        }
    }
}
