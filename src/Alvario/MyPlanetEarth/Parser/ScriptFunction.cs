using System;
using System.Collections.Generic;
using System.Linq;

namespace Alvario.MyPlanetEarth.Parser
{
    public abstract class ScriptFunction : ScriptToken
    {
        protected readonly List<object> _arguments = new List<object>();

        public ScriptFunction(string arguments)
        {
            ParseArguments(arguments);
        }

        /// <summary>
        /// Brakes down a argument string and parses all containing data.
        /// </summary>
        /// <param name="arguments">The arguments to parse.</param>
        private void ParseArguments(string arguments)
        {
            var index = 0;
            while (index < arguments.Length)
            {
                var current = arguments[index];
                if (current == ScriptParser.ARGUMENT_DELIMITER)
                {
                    index++;
                    continue;
                }

                if (ScriptValue.CheckNumberToken(current))
                {
                    ParseNumber(arguments, ref index);
                }
                else if (current == ScriptParser.STRING_TOKEN)
                {
                    ParseString(arguments, ref index);
                }
                else
                {
                    index++;
                }

                ScriptParser.SkipWhitespace(arguments, ref index);
            }
        }

        /// <summary>
        /// Parses a number and adds it as an argument.
        /// </summary>
        /// <param name="arguments">The arguments to parse.</param>
        /// <param name="index">The current index.</param>
        private void ParseNumber(string arguments, ref int index)
        {
            _arguments.Add(ScriptValue.ParseNumber(arguments, ref index));
        }

        /// <summary>
        /// Parses a string and adds it as an argument.
        /// </summary>
        /// <param name="arguments">The arguments to parse.</param>
        /// <param name="index">The current index.</param>
        private void ParseString(string arguments, ref int index)
        {
            var built = "";
            ScriptParser.SkipOver(arguments, ScriptParser.STRING_TOKEN, ref index);
            while (index < arguments.Length)
            {
                var current = arguments[index];
                if (current == ScriptParser.STRING_TOKEN) break;
                built += current;
                index++;
            }
            
            _arguments.Add(built);
            ScriptParser.SkipOver(arguments, ScriptParser.ARGUMENT_DELIMITER, ref index);
        }

        /// <summary>
        /// Returns the argument at the corresponding index.
        /// </summary>
        /// <param name="index">The index of the argument.</param>
        /// <typeparam name="T">The type of the argument.</typeparam>
        /// <returns>The argument.</returns>
        protected T GetArgument<T>(int index)
        {
            if (index >= _arguments.Count) return default;
            return (T) _arguments[index];
        }

        /// <summary>
        /// Checks whether the argument is of the correct type or throws an error.
        /// </summary>
        /// <param name="index">The index of the argument</param>
        /// <typeparam name="T">The type of the argument.</typeparam>
        /// <exception cref="ParserException">Thrown when the argument is in invalid or no argument of the type was found.</exception>
        protected void ValidateArgument<T>(int index)
        {
            if(!HasArgument(index) || !(_arguments[index] is T))
                throw new ParserException("Invalid function argument type, expected: " + typeof(T).Name);
        }

        /// <summary>
        /// Checks whether an optional argument is of the correct type or throws an error.
        /// </summary>
        /// <param name="index">The index of the argument</param>
        /// <typeparam name="T">The type of the argument.</typeparam>
        /// <exception cref="ParserException">Thrown when the argument exists but is not of the type.</exception>
        protected void ValidateOptionalArgument<T>(int index)
        {
            if (HasArgument(index) && !(_arguments[index] is T))
                throw new ParserException("Invalid function argument type, expected: " + typeof(T).Name);
        }

        protected bool HasArgument(int index)
        {
            return index < _arguments.Count;
        }

        public static ScriptToken ParseFunction(string script, ref int index)
        {
            var name = ScriptParser.ReadUntil(script, ScriptParser.ARGUMENTS_OPEN_TOKEN, ref index);
            var arguments = ScriptParser.ReadUntil(script, ScriptParser.ARGUMENTS_CLOSE_TOKEN, ref index);

            return GetFunction(name, arguments);
        }
        
        private static ScriptFunction GetFunction(string name, string arguments)
        {
            switch (name)
            {
                case GameValueScriptFunction.FUNCTION_NAME: return new GameValueScriptFunction(arguments);
                case BuildingCountScriptFunction.FUNCTION_NAME: return new BuildingCountScriptFunction(arguments);
                case DebugScriptFunction.FUNCTION_NAME: return new DebugScriptFunction(arguments);
                case DialogueScriptFunction.FUNCTION_NAME: return new DialogueScriptFunction(arguments);
                case TechnologyUnlockedScriptFunction.FUNCTION_NAME: return new TechnologyUnlockedScriptFunction(arguments);
                case EducationProgramUnlockedScriptFunction.FUNCTION_NAME: return new EducationProgramUnlockedScriptFunction(arguments);
                case GlobalUpgradeUnlockedScriptFunction.FUNCTION_NAME: return new GlobalUpgradeUnlockedScriptFunction(arguments);
                case UpgradesUnlockedScriptFunction.FUNCTION_NAME: return new UpgradesUnlockedScriptFunction(arguments);
                case ReactivateEventScriptFunction.FUNCTION_NAME: return new ReactivateEventScriptFunction(arguments);
                case EventFinishedScriptFunction.FUNCTION_NAME: return new EventFinishedScriptFunction(arguments);
                case WinConditionScriptFunction.FUNCTION_NAME: return new WinConditionScriptFunction(arguments);
                case ItemCountScriptFunction.FUNCTION_NAME: return new ItemCountScriptFunction(arguments);
                case BuildingStorageFullScriptFunction.FUNCTION_NAME: return new BuildingStorageFullScriptFunction(arguments);
                case ConsumerRequestsCompletedScriptFunction.FUNCTION_NAME: return new ConsumerRequestsCompletedScriptFunction(arguments);
                case ConsumerRequestsDeclinedScriptFunction.FUNCTION_NAME: return new ConsumerRequestsDeclinedScriptFunction(arguments);
                case StartSequenceScriptFunction.FUNCTION_NAME: return new StartSequenceScriptFunction(arguments);
                case SequenceFinishedScriptFunction.FUNCTION_NAME: return new SequenceFinishedScriptFunction(arguments);
                case OpenDialogueSequenceElement.FUNCTION_NAME: return new OpenDialogueSequenceElement(arguments);
                case WriteDialogueSequenceElement.FUNCTION_NAME: return new WriteDialogueSequenceElement(arguments);
                case CloseDialogueSequenceElement.FUNCTION_NAME: return new CloseDialogueSequenceElement(arguments);
                case HighlightBuildingSequenceElement.FUNCTION_NAME: return new HighlightBuildingSequenceElement(arguments);
                case HighlightUISequenceElement.FUNCTION_NAME: return new HighlightUISequenceElement(arguments);
                case ChangeCharacterSequenceElement.FUNCTION_NAME: return new ChangeCharacterSequenceElement(arguments);
                default: throw new ParserException("invalid function: " + name);
            }
        }
    }
}
