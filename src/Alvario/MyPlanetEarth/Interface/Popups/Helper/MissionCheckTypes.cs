/*
 * Comparison modes for mission checks; Less is an alias with Lower's value.
 */
namespace Alvario.MyPlanetEarth.Interface.Popups.Helper
{
    public enum MissionCheckTypes
    {
        Greater,
        Equal,
        Lower,
        Less = Lower
    }
}
