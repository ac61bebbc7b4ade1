/*
 * Influencer rows from the INFLUENCER export, with three reduce values and parallel title and
 * description arrays, fetched as a list or by Id.
 */
using System.Collections.Generic;
using Alvario.MyPlanetEarth.DataExport;

namespace Alvario.MyPlanetEarth.Configuration.Templates
{
    public class InfluencerTemplate : AbstractTemplate
    {
        public string Influencer;
        public int EcologyReduce;
        public int EconomyReduce;
        public int SocialReduce;
        public string[] Titles;
        public string[] Descriptions;

        public static List<InfluencerTemplate> GetConfigs()
        {
            return Config.Instance.GetConfigs<InfluencerTemplate>((int)ExportType.INFLUENCER);
        }

        public static InfluencerTemplate GetConfig(int id)
        {
            // Returns null when no row has this Id.
            return GetConfigs().Find(x => x.Id == id);
        }
    }
}
