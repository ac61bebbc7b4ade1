/*
 * Declares an empty TrashDeprecated class with no members or behaviour.
 */
namespace Alvario.MyPlanetEarth.Environment.Trash
{
    public class TrashDeprecated
    {
    }
}
