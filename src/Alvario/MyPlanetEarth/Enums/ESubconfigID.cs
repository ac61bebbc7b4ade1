/*
 * Holds the technologies template id as the only sub-config id.
 */
using Alvario.MyPlanetEarth.Configuration;

namespace Alvario.MyPlanetEarth.Enums
{
    public enum ESubconfigID
    {
        Technologies = Config.ConfigID.TechnologiesTemplate
    }
}
