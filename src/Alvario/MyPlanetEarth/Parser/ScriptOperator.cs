/*
 * Base for binary script operators, plus the parser that turns an operator symbol into the
 * matching subclass. ParseOperator creates the node without operands. The caller must attach them
 * with SetOperands before Execute, since subclasses read _leftChild and _rightChild directly.
 * GetEventObserverTypes merges the types of both subtrees into the caller's set.
 */
using System.Collections.Generic;

namespace Alvario.MyPlanetEarth.Parser
{
    public abstract class ScriptOperator : ScriptToken
    {
        public const string AND_OPERATOR = "&&";
        public const string OR_OPERATOR = "||";
        public const string GREATER_OPERATOR = ">";
        public const string GREATER_EQUALS_OPERATOR = ">=";
        public const string LESSER_OPERATOR = "<";
        public const string LESSER_EQUALS_OPERATOR = "<=";
        public const string EQUALS_OPERATOR = "==";
        public const string NOT_EQUALS_OPERATOR = "!=";

        protected ScriptToken _leftChild;
        protected ScriptToken _rightChild;

        public void SetOperands(ScriptToken left, ScriptToken right)
        {
            _leftChild = left;
            _rightChild = right;
        }

        public static ScriptOperator ParseOperator(string script, ref int index)
        {
            ScriptParser.SkipWhitespace(script, ref index);

            while (index < script.Length)
            {
                if (!char.IsWhiteSpace(script[index]))
                {
                    // Two-character symbols are tried before their one-character prefixes, so ">="
                    // yields GreaterEquals rather than Greater.
                    if (ScriptParser.Expect(script, AND_OPERATOR, ref index)) return new AndScriptOperator();
                    if (ScriptParser.Expect(script, OR_OPERATOR, ref index)) return new OrScriptOperator();
                    if (ScriptParser.Expect(script, GREATER_EQUALS_OPERATOR, ref index)) return new GreaterEqualsScriptOperator();
                    if (ScriptParser.Expect(script, LESSER_EQUALS_OPERATOR, ref index)) return new LesserEqualsScriptOperator();
                    if (ScriptParser.Expect(script, GREATER_OPERATOR, ref index)) return new GreaterScriptOperator();
                    if (ScriptParser.Expect(script, LESSER_OPERATOR, ref index)) return new LesserScriptOperator();
                    if (ScriptParser.Expect(script, EQUALS_OPERATOR, ref index)) return new EqualsScriptOperator();
                    if (ScriptParser.Expect(script, NOT_EQUALS_OPERATOR, ref index)) return new NotEqualsScriptOperator();
                }

                // A character that starts no operator is passed over: in "a > b" scanning moves
                // past "a" and the space and then matches ">".
                index++;
            }

            // Reached only when the rest of the script holds no operator.
            throw new ParserException("Syntax Error: Operator expected");
        }

        public override void GetEventObserverTypes(HashSet<EventObserverType> types)
        {
            // Null children are skipped, so this also works before SetOperands.
            if (_leftChild != null)
                _leftChild.GetEventObserverTypes(types);
            if (_rightChild != null)
                _rightChild.GetEventObserverTypes(types);
        }
    }
}
