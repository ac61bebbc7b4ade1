/*
 * Tests left >= right; when left is not greater, both operands execute again for the IsEqual
 * check.
 */
namespace Alvario.MyPlanetEarth.Parser
{
    public class GreaterEqualsScriptOperator : ScriptOperator
    {
        public override float Execute()
        {
            return ToFloat(_leftChild.Execute() > _rightChild.Execute() || _leftChild.Execute().IsEqual(_rightChild.Execute()));
        }
    }
}
