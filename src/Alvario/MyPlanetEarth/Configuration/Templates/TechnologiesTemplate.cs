/*
 * Holds technology configs from the technology config file, each listing the buildings and
 * upgrades it relates to and the technologies it requires. The queries narrow the list by the
 * current scenario's locked technologies, then by category or tech step. They can also find every
 * technology that references a given upgrade or building.
 */
using System.Collections.Generic;
using System.Linq;
using Alvario.MyPlanetEarth.Configuration;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Configuration.Templates
{
    [System.Serializable]
    public class TechnologiesTemplate : AbstractTemplate
    {
        public int DisplayInt;
        public int TechStep;
        public int Category;
        public int[] BuildingIDs;
        public int[] UpgradeIDs;
        /// <summary>
        /// Defaults to an empty array, which counts as having no requirement.
        /// </summary>
        public int[] RequiredTechnology = new int[0];
        public int Price;
        public int Time;
        public string Target;
        public string Action;
        public float Value;
        
        public bool HasTechnologyRequirement()
        {
            // A null or empty array means there is no requirement.
            if(RequiredTechnology == null || RequiredTechnology.Length == 0)
            {
                return false;
            }

            // Only the first entry is checked, and 0 there means no requirement. For example {0}
            // gives false and {5} gives true.
            return RequiredTechnology[0] != 0;
        }

        public static List<TechnologiesTemplate> GetConfigs()
        {
            return Config.Instance.GetConfigs<TechnologiesTemplate>((int)ConfigFilenames.technology);
        }

        public static List<TechnologiesTemplate> GetUnlockableTechnologies()
        {
            // Drops technologies that the current scenario lists as locked.
            return GetConfigs().Where(x => !GameManager.Instance.CurrentScenario.LockedTechnologies.Contains(x.Id)).ToList();
        }

        public static List<TechnologiesTemplate> GetConfigsByCategory(int categoryId)
        {
            // The category filter runs after the scenario lock filter, so locked technologies
            // never appear here.
            return GetUnlockableTechnologies().Where(x => x.Category == categoryId).ToList();
        }

        /// <summary>
        /// Filters the list it is given rather than the configs, so it can be chained after
        /// GetConfigsByCategory.
        /// </summary>
        public static List<TechnologiesTemplate> GetConfigsByTechStep(List<TechnologiesTemplate> technologyTemplates, int techStep)
        {
            return technologyTemplates.Where(x => x.TechStep == techStep).ToList();
        }

        public static TechnologiesTemplate GetConfig(int id)
        {
            // Returns null when no technology has this id.
            return GetConfigs().Find(x => x.Id == id);
        }

        public static List<TechnologiesTemplate> GetRequiredTechnologies(UpgradesTemplate upgradesTemplate)
        {
            // Returns every technology whose UpgradeIDs includes this upgrade's id. Technologies
            // with a null UpgradeIDs are skipped, and locked technologies are not excluded.
            return GetConfigs().Where(x => x.UpgradeIDs != null && x.UpgradeIDs.Contains(upgradesTemplate.Id)).ToList();
        }

        public static List<TechnologiesTemplate> GetRequiredTechnologies(BuildingsTemplate buildingsTemplate)
        {
            // Works like the upgrade overload, but checks BuildingIDs against the building's id.
            return GetConfigs().Where(x => x.BuildingIDs != null && x.BuildingIDs.Contains(buildingsTemplate.Id)).ToList();
        }
    }
}
