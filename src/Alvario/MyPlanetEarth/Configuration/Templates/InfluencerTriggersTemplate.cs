/*
 * Config row for an influencer trigger: up to three Wenn stat/ID/amount conditions, a Trigger
 * stat/ID/amount, a text, an Influencer number and a Scenario array.
 */
using Alvario.MyPlanetEarth.DataExport;

namespace Alvario.MyPlanetEarth.Configuration.Templates
{
    public class InfluencerTriggersTemplate : AbstractTemplate
    {
        /// <summary>
        /// The numbered Wenn fields form parallel groups; only the first group has a WennVergleich
        /// field.
        /// </summary>
        public string WennStat;
        public string WennID;
        public string WennVergleich;
        public float WennAmount;
        public string WennStat2;
        public string WennID2;
        public float WennAmount2;
        public string WennStat3;
        public string WennID3;
        public float WennAmount3;
        public string TriggerStat;
        public string TriggerID;
        public float TriggerAmount;
        public string Text;
        public int Influencer;
        public int[] Scenario;
    }
}
