/*
 * Gathers scenario records across per-scenario config files. For each scenario id that has a file,
 * it maps the id to a config key, loads that file into Config if it is not there yet, and appends
 * its records. The published and unpublished filters all build on this combined list.
 */
using System.Collections.Generic;
using System.Linq;
using Alvario.MyPlanetEarth.API;
using Alvario.MyPlanetEarth.Configuration;

namespace Alvario.MyPlanetEarth.Configuration.Templates
{
    [System.Serializable]
    public class ScenariosJsonTemplate : AbstractTemplate
    {
        public bool Published;
        public int LevelID;
        public int CategoryID;
        public string ScenarioJsonFile;

        public static List<ScenariosJsonTemplate> GetConfigs()
        {
            var scenarioTemplates = new List<ScenariosJsonTemplate>();
            List<ScenarioIdsTemplate> scenarioIdsTemplates = ScenarioIdsTemplate.GetConfigs();

            foreach (ScenarioIdsTemplate scenarioIdsTemplate in scenarioIdsTemplates)
            {
                // The config key for a scenario's records comes from ConfigAPI, not from the
                // scenario id itself.
                int id = ConfigAPI.GetScenarioConfigId(scenarioIdsTemplate.Id);

                // Loads only when Config does not yet hold records under this key, so an already
                // loaded scenario file is not loaded again.
                if (!Config.Instance.HasConfig<ScenariosJsonTemplate>(id))
                {
                    Config.Instance.LoadScenarioConfig(scenarioIdsTemplate.Id);
                }
                // Appends in scenario id order, so records from every scenario end up in one flat
                // list.
                scenarioTemplates.AddRange(Config.Instance.GetConfigs<ScenariosJsonTemplate>(id));
            }

            return scenarioTemplates;
        }

        public static List<ScenariosJsonTemplate> GetPublishedScenarioConfigs(int categoryId)
        {
            // A record must match the category and also be published.
            return GetConfigs().Where(x => x.CategoryID == categoryId && x.Published).ToList();
        }

        public static List<ScenariosJsonTemplate> GetPublishedScenarioConfigs()
        {
            return GetConfigs().Where(x => x.Published).ToList();
        }

        public static List<ScenariosJsonTemplate> GetUnpublishedScenarioConfigs()
        {
            return GetConfigs().Where(x => !x.Published).ToList();
        }

    }
}
