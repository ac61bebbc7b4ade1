/*
 * Returns ToFloat of the negated IsEqual test on both operands' Execute values.
 */
namespace Alvario.MyPlanetEarth.Parser
{
    public class NotEqualsScriptOperator : ScriptOperator
    {
        public override float Execute()
        {
            return ToFloat (!_leftChild.Execute().IsEqual(_rightChild.Execute()));
        }
    }
}
