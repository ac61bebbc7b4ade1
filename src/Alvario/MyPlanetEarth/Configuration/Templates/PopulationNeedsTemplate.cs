/*
 * Population need rows from the POPULATION_NEED export, with an item amount range, reward, timing
 * and social and economy effects. The rows can be fetched whole or narrowed to consumables. Each
 * row converts into an Impact for accepting or for denying the need.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alvario.MyPlanetEarth.DataExport;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Configuration.Templates
{
    [Serializable]
    public class PopulationNeedsTemplate : AbstractTemplate
    {
        public string ItemName;
        public int ItemMin;
        public int ItemMax;
        public int RewardMoney;
        public int TimeInSeconds;
        public float SocialIncrease;
        public float SocialReduce;
        public float EconomyIncrease;
        public float EconomyReduce;
        public bool Consumable;
        public int Quality;
        public int[] ExcludedInScenarios;
        public int[] ProbabilityInfluences;

        public static List<PopulationNeedsTemplate> GetConfigs()
        {
            return Config.Instance.GetConfigs<PopulationNeedsTemplate>((int)ExportType.POPULATION_NEED);
        }

        public static List<PopulationNeedsTemplate> GetConsumables()
        {
            // Keeps only rows whose Consumable flag is set.
            return GetConfigs().Where(x => x.Consumable).ToList();
        }

        public static PopulationNeedsTemplate GetConfig(int id)
        {
            return GetConfigs().FirstOrDefault(x => x.Id == id);
        }

        public static PopulationNeedsTemplate GetConsumable(int id)
        {
            // Searches only consumables, so an existing non-consumable Id returns null.
            return GetConsumables().FirstOrDefault(x => x.Id == id);
        }

        /// <summary>
        /// Accepting uses the increase fields as given; ecology is fixed at 0.
        /// </summary>
        public Impact GetAcceptImpact()
        {
            return new Impact()
            {
                ecology = 0,
                social = SocialIncrease,
                economy = EconomyIncrease
            };
        }

        /// <summary>
        /// Denying negates the reduce fields, so SocialReduce 5 gives social -5; ecology is fixed
        /// at 0.
        /// </summary>
        public Impact GetDenyImpact()
        {
            return new Impact()
            {
                ecology = 0,
                social = -SocialReduce,
                economy = -EconomyReduce
            };
        }
    }
}
