/*
 * Contract for a type that hands out three UpgradeAction values, each through its own getter.
 */
namespace Alvario.MyPlanetEarth.Upgrades
{
    public interface IUpgradeTemplate
    {
        UpgradeAction GetAction1();

        UpgradeAction GetAction2();

        UpgradeAction GetAction3();
    }
}
