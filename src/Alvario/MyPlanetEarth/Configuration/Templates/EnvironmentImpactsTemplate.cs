/*
 * Rows from the ENVIRONMENT_IMPACT export, each with ecology, economy and social values, fetched
 * as a list or by Id.
 */
using System.Collections.Generic;
using Alvario.MyPlanetEarth.DataExport;

namespace Alvario.MyPlanetEarth.Configuration.Templates
{
    public class EnvironmentImpactsTemplate : AbstractTemplate
    {
        public float ImpactEcology;
        public float ImpactEconomy;
        public float ImpactSocial;

        public static List<EnvironmentImpactsTemplate> GetConfigs()
        {
            return Config.Instance.GetConfigs<EnvironmentImpactsTemplate>((int)ExportType.ENVIRONMENT_IMPACT);
        }

        public static EnvironmentImpactsTemplate GetConfig(int id)
        {
            // Returns null when no row has this Id.
            return GetConfigs().Find(x => x.Id == id);
        }
    }
}
