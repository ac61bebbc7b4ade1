/*
 * Two school tabs: education program and upgrades.
 */
namespace Alvario.MyPlanetEarth.Interface.Popups.Social
{
    public enum SchoolTab
    {
        EDUCATION_PROGRAM,
        UPGRADES
    }
}
