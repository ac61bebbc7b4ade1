/*
 * Names four highlight animation styles, with Default as the zero value.
 */
namespace Alvario.MyPlanetEarth.Manager
{
    public enum HighlightAnimationTypes
    {
        Default,
        Tap,
        Button,
        Square
    }
}
