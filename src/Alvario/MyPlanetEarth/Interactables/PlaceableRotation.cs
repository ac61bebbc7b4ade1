/*
 * Four placement rotations in quarter steps; DEGREE_0 is an alias sharing SOUTH's value 0.
 */
namespace Alvario.MyPlanetEarth.Interactables
{
    public enum PlaceableRotation
    {
        SOUTH = 0,
        WEST = 1,
        NORTH = 2,
        EAST = 3,
        DEGREE_0 = SOUTH
    }
}
