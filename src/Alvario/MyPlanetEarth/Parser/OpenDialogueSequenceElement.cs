/*
 * Sequence step that opens the dialogue UI with one or two influencers; the sequence advances when
 * Open calls back OnSequenceFinish.
 */
using UnityEngine;
using Alvario.MyPlanetEarth.Interface.GUI;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Parser
{
    public class OpenDialogueSequenceElement : SequenceElement
    {
        public const string FUNCTION_NAME = "open_dialogue";

        private readonly int _influencerId1;
        private readonly int _influencerId2;

        public OpenDialogueSequenceElement(string arguments) : base(arguments)
        {
            // The first influencer id is a required integer.
            ValidateArgument<int>(0);
            _influencerId1 = GetArgument<int>(0);

            // The second influencer is optional; without it, -1 is passed to Open in its place.
            if (HasArgument(1))
            {
                ValidateArgument<int>(1);
                _influencerId2 = GetArgument<int>(1);
            }
            else
            {
                _influencerId2 = -1;
            }
        }

        public override void OnSequenceStart(Sequence sequence)
        {
            base.OnSequenceStart(sequence);
            
            HUD.Instance.DialogueUI.Open(_influencerId1, _influencerId2, OnSequenceFinish);
        }
    }
}
