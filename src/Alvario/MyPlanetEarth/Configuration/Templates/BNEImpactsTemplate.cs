/*
 * Config template holding ecology, economy, social and scalar values, with lookups into the config
 * store under the BNEImpacts ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace Alvario.MyPlanetEarth.Configuration.Templates
{
    [Serializable]
    public class BNEImpactsTemplate : AbstractTemplate
    {
        public float Ecology;
        public float Economy;
        public float Social;
        public float Scalar;

        public static List<BNEImpactsTemplate> GetConfigs()
        {
            return Config.Instance.GetConfigs<BNEImpactsTemplate>(Config.ConfigID.BNEImpacts);
        }

        public static BNEImpactsTemplate GetConfig(int id)
        {
            // Scans every loaded entry; returns null when no id matches, and the first match when
            // ids repeat.
            return GetConfigs().FirstOrDefault(x => x.Id == id);
        }
    }
}
