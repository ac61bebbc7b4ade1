/*
 * The "debug" script function writes its single string argument to the Unity log and always
 * returns 1.
 */
using UnityEngine;

namespace Alvario.MyPlanetEarth.Parser
{
    public class DebugScriptFunction : ScriptFunction
    {

        public const string FUNCTION_NAME = "debug";

        private readonly string _text;

        public DebugScriptFunction(string arguments) : base(arguments)
        {
            ValidateArgument<string>(0);
            _text = GetArgument<string>(0);
        }

        public override float Execute()
        {
            Debug.Log(_text);
            return 1f;
        }

    }

}
