/*
 * Item missions from the MISSION_ITEMS export, with amount range and quality. Only rows with
 * Craftable set are returned.
 */
using System.Collections.Generic;
using System.Linq;
using Alvario.MyPlanetEarth.DataExport;

namespace Alvario.MyPlanetEarth.Configuration.Templates
{
    public class MissionItemsTemplate : MissionTemplate
    {
        public bool Craftable;
        public int MinAmount;
        public int MaxAmount;
        public int Quality;

        public static List<MissionItemsTemplate> GetConfigs()
        {
            // Non-craftable rows are dropped, so GetConfig returns null for their Ids too.
            return Config.Instance.GetConfigs<MissionItemsTemplate>((int)ExportType.MISSION_ITEMS).Where(template => template.Craftable).ToList();
        }

        public static MissionItemsTemplate GetConfig(int id)
        {
            return GetConfigs().Find(x => x.Id == id);
        }
    }
}
