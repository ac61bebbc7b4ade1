/*
 * Enumerates upgrade kinds; NONE is value 0, the default when unset.
 */
namespace Alvario.MyPlanetEarth.Interface.Popups.Helper.Upgrades
{
    public enum UpgradeType
    {
        NONE,
        BUILDING_UPGRADE,
        TECHNOLOGY,
        GLOBAL_UPGRADE,
        EDUCATION_PROGRAM
    }
}
