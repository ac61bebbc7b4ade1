/*
 * Logical OR of two operands via CheckCondition, short-circuited, returned through ToFloat.
 */
namespace Alvario.MyPlanetEarth.Parser
{
    public class OrScriptOperator : ScriptOperator
    {
        public override float Execute()
        {
            return ToFloat(_leftChild.CheckCondition() || _rightChild.CheckCondition());
        }
    }
}
