/*
 * Two states for a rule pattern entry: free or occupied.
 */
namespace Alvario.MyPlanetEarth.Environment
{
    public enum RulePatternFlag
    {
        FREE,
        OCCUPIED
    }
}
