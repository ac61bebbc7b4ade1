/*
 * Sequence step that swaps the character shown in the dialogue UI and then lets the sequence
 * advance at once.
 */
using UnityEngine;
using Alvario.MyPlanetEarth.Interface.GUI;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Parser
{
    public class ChangeCharacterSequenceElement : SequenceElement
    {
        public const string FUNCTION_NAME = "change_character";

        private readonly int _characterId;
        private readonly int _influencerId;

        public ChangeCharacterSequenceElement(string arguments) : base(arguments)
        {
            // Both arguments are required integers, each validated before it is read: the
            // character id first, then the influencer id.
            ValidateArgument<int>(0);
            _characterId = GetArgument<int>(0);
            
            ValidateArgument<int>(1);
            _influencerId = GetArgument<int>(1);
        }

        public override void OnSequenceStart(Sequence sequence)
        {
            base.OnSequenceStart(sequence);

            HUD.Instance.DialogueUI.ChangeCharacter(_characterId, _influencerId);

            // Finishing inside OnSequenceStart works because Sequence starts the next element only
            // at end of frame, not within this call.
            OnSequenceFinish();
        }
    }
}
