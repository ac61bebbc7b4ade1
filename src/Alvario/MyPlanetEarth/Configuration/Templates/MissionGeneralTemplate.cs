/*
 * General missions from the MISSION_GENERAL export, with a float Min/Max range and impact rewards,
 * fetched unfiltered as a list or by Id.
 */
using System.Collections.Generic;
using Alvario.MyPlanetEarth.DataExport;

namespace Alvario.MyPlanetEarth.Configuration.Templates
{
    public class MissionGeneralTemplate : MissionTemplate
    {
        public float Min;
        public float Max;
        public float RewardImpactEcology;
        public float RewardImpactEconomy;
        public float RewardImpactSocial;

        public static List<MissionGeneralTemplate> GetConfigs()
        {
            return Config.Instance.GetConfigs<MissionGeneralTemplate>((int) ExportType.MISSION_GENERAL);
        }

        public static MissionGeneralTemplate GetConfig(int id)
        {
            // Returns null when no row has this Id.
            return GetConfigs().Find(x => x.Id == id);
        }
    }
}
