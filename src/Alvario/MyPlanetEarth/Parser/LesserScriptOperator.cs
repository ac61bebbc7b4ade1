/*
 * Tests whether the left operand's value is below the right's, returned via ToFloat.
 */
namespace Alvario.MyPlanetEarth.Parser
{
    public class LesserScriptOperator : ScriptOperator
    {
        public override float Execute()
        {
            return ToFloat(_leftChild.Execute() < _rightChild.Execute());
        }
    }
}
