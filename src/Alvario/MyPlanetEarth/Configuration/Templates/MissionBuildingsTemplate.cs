/*
 * Building missions from the MISSION_BUILDINGS export, with amount range and impact rewards. Only
 * rows with Taskable set are ever returned.
 */
using System.Collections.Generic;
using System.Linq;
using Alvario.MyPlanetEarth.DataExport;

namespace Alvario.MyPlanetEarth.Configuration.Templates
{
    public class MissionBuildingsTemplate : MissionTemplate
    {
        public bool Taskable;
        public int MinAmount;
        public int MaxAmount;
        public float RewardImpactEcology;
        public float RewardImpactEconomy;
        public float RewardImpactSocial;

        public static List<MissionBuildingsTemplate> GetConfigs()
        {
            // Rows with Taskable false are dropped here, so no accessor in this class can reach
            // them.
            return Config.Instance.GetConfigs<MissionBuildingsTemplate>((int)ExportType.MISSION_BUILDINGS).Where(template => template.Taskable).ToList();           
        }

        public static MissionBuildingsTemplate GetConfig(int id)
        {
            // Searches the filtered list, so the Id of a non-taskable row yields null.
            return GetConfigs().Find(x => x.Id == id);
        }
    }
}
