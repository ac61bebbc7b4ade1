/*
 * Value struct pairing an action name and a target name with a float.
 */
namespace Alvario.MyPlanetEarth.Upgrades
{
    public struct UpgradeAction
    {
        public string action;
        public string target;
        public float value;
    }
}
