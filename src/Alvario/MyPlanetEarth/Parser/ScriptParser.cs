/*
 * Turns script text into a tree of ScriptToken objects by scanning a string with a shared ref
 * index that each helper moves forward. Parse reads one operand, then repeatedly reads an operator
 * and another operand, folding them into that operator. An operand is a function (starting with a
 * letter), a game value ($), a number, or a parenthesized block that is cut out and parsed
 * recursively. ParseSequence runs Parse once per non-blank template line. The public Skip, Read
 * and Expect helpers are also called by the function parser.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Alvario.MyPlanetEarth.Configuration.Templates;

namespace Alvario.MyPlanetEarth.Parser
{
    public class ScriptParser
    {
        // Tokens
        public const char STRING_TOKEN = '\'';
        public const char ARGUMENT_DELIMITER = ',';
        public const char ARGUMENTS_OPEN_TOKEN = '(';
        public const char ARGUMENTS_CLOSE_TOKEN = ')';
        /// <summary>
        /// Block and argument tokens are the same character; ParseOperand checks letters first, so
        /// a '(' right after a name is read as that function's arguments, while a bare '(' starts a
        /// block.
        /// </summary>
        public const char BLOCK_OPEN_TOKEN = '(';
        public const char BLOCK_CLOSE_TOKEN = ')';
        public const char GAME_VALUE_TOKEN = '$';

        public static ScriptToken Parse(string script)
        {
            ScriptToken rightOperand = null;

            // Create the first operand
            var index = 0;
            var leftOperand = ParseOperand(script, ref index);

            SkipWhitespace(script, ref index);

            // Operator + Right Operand
            while (index < script.Length)
            {
                // Each new operator takes the whole tree built so far as its left operand, so
                // chains fold strictly left to right: with operators A and B, "x A y B z" becomes
                // B(A(x, y), z).
                var newOperator = ScriptOperator.ParseOperator(script, ref index);
                rightOperand = ParseOperand(script, ref index);
                newOperator.SetOperands(leftOperand, rightOperand);
                leftOperand = newOperator;
                SkipWhitespace(script, ref index);
            }

            return leftOperand;
        }

        public static Sequence ParseSequence(SequencesTemplate template)
        {
            var sequence = new List<SequenceElement>();
            var reader = new StringReader(template.Sequence);

            string line;
            while ((line = reader.ReadLine()) != null)
            {
                // Each line is parsed on its own, so one expression cannot span lines.
                if (string.IsNullOrWhiteSpace(line)) continue;

                var token = Parse(line);
                if(token is SequenceElement element)
                    sequence.Add(element);
                else
                    sequence.Add(new DefaultSequenceElement(token));
            }

            return new Sequence(template, sequence);
        }

        private static ScriptToken ParseOperand(string script, ref int index)
        {
            SkipWhitespace(script, ref index);

            while (index < script.Length)
            {
                var current = script[index];
                if (char.IsLetter(current)) return ScriptFunction.ParseFunction(script, ref index);
                if (current == GAME_VALUE_TOKEN) return GameValueScriptFunction.ParseGameValueFunction(script, ref index);
                if (ScriptValue.CheckNumberToken(current)) return ScriptValue.ParseValue(script, ref index);
                if (current == BLOCK_OPEN_TOKEN) return ParseBlock(script, ref index);
                // Characters that start no operand are skipped; the error below is only raised
                // once the end of the script is reached.
                index++;
            }

            throw new ParserException("Syntax Error: Operand expected");
        }
        
        private static ScriptToken ParseBlock(string script, ref int index)
        {
            SkipOver(script, BLOCK_OPEN_TOKEN, ref index);
            var blockLevel = 1;
            var block = "";
            
            while (index < script.Length)
            {
                // The post-increment means index already sits past the closing character when the
                // block is returned.
                var current = script[index++];

                if (current == BLOCK_OPEN_TOKEN)
                {
                    blockLevel++;
                }
                else if (current == BLOCK_CLOSE_TOKEN)
                {
                    // Only the outermost close returns, and its character is never appended.
                    // Example: for "(1 (2))", the inner "(2)" stays in the text and Parse("1 (2)")
                    // is returned.
                    if (--blockLevel <= 0) return Parse(block);
                }

                block += current;
            }

            // Reached when the script ends before the nesting level drops back to zero.
            throw new ParserException("Invalid block syntax.");
        }

        public static void SkipOver(string script, char character, ref int index)
        {
            SkipTo(script, character, ref index);
            // If the character is not found, index ends at script.Length + 1, which still stops
            // every caller's index < Length loop.
            index++;
        }

        public static void SkipTo(string script, char character, ref int index)
        {
            while (index < script.Length)
            {
                if (script[index] == character) break;
                index++;
            }
        }

        public static void SkipWhitespace(string script, ref int index)
        {
            while (index < script.Length)
            {
                if (!char.IsWhiteSpace(script[index])) break;
                index++;
            }
        }

        /// <summary>
        /// The delimiter is consumed but left out of the result. For "foo(1)" from index 0 with '('
        /// this returns "foo" with index 4; without the delimiter the rest of the script is
        /// returned.
        /// </summary>
        public static string ReadUntil(string script, char character, ref int index)
        {
            var builder = new StringBuilder();
            while (index < script.Length)
            {
                var current = script[index++];
                if (current == character) break;
                builder.Append(current);
            }

            return builder.ToString();
        }

        public static string ReadUntilWhitespace(string script, ref int index)
        {
            var builder = new StringBuilder();
            while (index < script.Length)
            {
                var current = script[index++];
                if (char.IsWhiteSpace(current)) break;
                builder.Append(current);
            }

            return builder.ToString();
        }

        public static bool Expect(string script, string expectation, ref int index)
        {
            // This bounds check keeps Substring from throwing near the end; index moves only when
            // the text matches.
            if (index + expectation.Length > script.Length) return false;
            var result = script.Substring(index, expectation.Length) == expectation;

            if (result) index += expectation.Length;

            return result;
        }
    }
}
