/*
 * Declares an empty class with no fields, methods or behavior.
 */
namespace Alvario.MyPlanetEarth.Manager
{
    public class ScenarioMappingData
    {
    }
}
