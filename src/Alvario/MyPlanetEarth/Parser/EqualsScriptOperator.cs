/*
 * Returns ToFloat of whether both operands' Execute values are IsEqual.
 */
namespace Alvario.MyPlanetEarth.Parser
{
    public class EqualsScriptOperator : ScriptOperator
    {
        public override float Execute()
        {
            return ToFloat (_leftChild.Execute().IsEqual(_rightChild.Execute()));
        }
    }
}
