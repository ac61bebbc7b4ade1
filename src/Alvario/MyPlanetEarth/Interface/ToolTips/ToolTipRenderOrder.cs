/*
 * Render order choices for tooltips; Back is the only one defined.
 */
namespace Alvario.MyPlanetEarth.Interface.ToolTips
{
    public enum ToolTipRenderOrder
    {
        Back
    }
}
