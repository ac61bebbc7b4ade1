/*
 * Three production intensity levels, with NONE as the default value zero.
 */
namespace Alvario.MyPlanetEarth.Interactables
{
    public enum ProductionIntensity
    {
        NONE,
        EXTENSIVE,
        INTENSIVE
    }
}
