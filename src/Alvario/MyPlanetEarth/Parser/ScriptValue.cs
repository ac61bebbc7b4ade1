using System;
using System.Globalization;
using System.Text;

namespace Alvario.MyPlanetEarth.Parser
{
    /// <summary>
    /// Script token that represents a numeric value.
    /// </summary>
    public class ScriptValue : ScriptToken
    {
        private readonly float _value;

        public ScriptValue(float value)
        {
            _value = value;
        }

        public override float Execute()
        {
            return _value;
        }

        /// <summary>
        /// Checks whether the current char is a valid numeric token.
        /// </summary>
        /// <param name="current">The character to check.</param>
        public static bool CheckNumberToken(char current)
        {
            return current == '-' || char.IsNumber(current);
        }

        /// <summary>
        /// Parses a script and returns a new ScriptValue
        /// </summary>
        /// <param name="script">The script to parse.</param>
        /// <param name="index">The index index to start reading</param>
        public static ScriptValue ParseValue(string script, ref int index)
        {
            return new ScriptValue(Convert.ToSingle(ParseNumber(script, ref index)));
        }

        /// <summary>
        /// Parses a number to a float or integer.
        /// </summary>
        /// <param name="script">The script to parse.</param>
        /// <param name="index">The index index to start reading.</param>
        public static object ParseNumber(string script, ref int index)
        {
            var builder = new StringBuilder();
            while (index < script.Length)
            {
                var current = script[index++];
                if(!char.IsNumber(current) && current != '-' && current != '.') break;
                builder.Append(current);
            }

            var value = builder.ToString();

            if (value.Contains("."))
            {
                if(!float.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out var floatResult)) throw new ParserException("Invalid argument: " + value + " is not a float.");
                return floatResult;
            }
            if (!int.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out var intResult)) throw new ParserException("Invalid argument: " + value + " is not an integer.");
            return intResult;
        }
    }
}
