/*
 * The "dialogue" script function takes a resource key, an influencer id and an optional colour
 * name. Its constructor validates and reads them, and Execute passes them to
 * InfluencerUI.LoadResource and returns 0.
 */
using Alvario.MyPlanetEarth.Interface;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Parser
{
    public class DialogueScriptFunction : ScriptFunction
    {

        public const string FUNCTION_NAME = "dialogue";

        private readonly string _key;
        private readonly int _influencerId;
        private readonly Color? _backgroundColor;

        public DialogueScriptFunction(string arguments) : base(arguments)
        {
            ValidateArgument<string>(0);
            ValidateArgument<int>(1);
            // The third argument is validated only as optional, so a script may omit the
            // background colour.
            ValidateOptionalArgument<string>(2);
            _key = GetArgument<string>(0);
            _influencerId = GetArgument<int>(1);
            if (HasArgument(2))
            {
                string backgroundColorName = GetArgument<string>(2);
                // An unrecognised colour name resolves to null, which means no background colour
                // is passed, the same as omitting the argument.
                _backgroundColor = ResolveColor(backgroundColorName);
            }
        }

        public override float Execute()
        {
            InfluencerUI.LoadResource(_key, _influencerId, _backgroundColor);
            return 0f;
        }

        /// <summary>
        /// The three category names map to their Colors entries at alpha 1f. Any other string gives
        /// null.
        /// </summary>
        private Color? ResolveColor(string value)
        {
            switch (value)
            {
                case "economy":
                {
                    return Colors.GetEconomyColor(1f);
                }
                case "social":
                {
                    return Colors.GetSocialColor(1f);
                }
                case "ecology":
                {
                    return Colors.GetEcologyColor(1f);
                }
                default:
                {
                    return null;
                }
            }
        }

    }

}
