/*
 * Level rows from the LEVEL_EXPORT export; both accessors return only the rows whose Id is 6.
 */
using System.Collections.Generic;
using System.Linq;
using Alvario.MyPlanetEarth.DataExport;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Configuration.Templates
{
    public class LevelTemplate : AbstractTemplate
    {
        public static List<LevelTemplate> GetConfigs()
        {
            return GetMVPConfigs();
        }

        public static List<LevelTemplate> GetMVPConfigs()
        {
            // Keeps only rows with Id 6, so the list holds at most the rows carrying that Id.
            return Config.Instance.GetConfigs<LevelTemplate>((int)ExportType.LEVEL_EXPORT).Where(x => x.Id == 6).ToList();
        }
    }
}
