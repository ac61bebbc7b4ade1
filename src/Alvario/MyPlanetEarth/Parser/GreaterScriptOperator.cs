/*
 * Tests whether the left operand's value exceeds the right's, returned via ToFloat.
 */
namespace Alvario.MyPlanetEarth.Parser
{
    public class GreaterScriptOperator : ScriptOperator
    {
        public override float Execute()
        {
            return ToFloat(_leftChild.Execute() > _rightChild.Execute());
        }
    }
}
