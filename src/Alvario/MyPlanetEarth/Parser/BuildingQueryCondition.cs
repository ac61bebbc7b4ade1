/*
 * Condition for building queries; None is 0 and the default.
 */
namespace Alvario.MyPlanetEarth.Parser
{
    public enum BuildingQueryCondition
    {
        None,
        FieldsBuildable
    }
}
