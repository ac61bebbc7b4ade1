/*
 * Two values naming the left or right side of a flip toggle button.
 */
namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public enum FlipToggleButtonType
    {
        LEFT,
        RIGHT
    }
}
