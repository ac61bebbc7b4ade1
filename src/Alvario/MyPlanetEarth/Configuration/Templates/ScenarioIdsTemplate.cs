/*
 * Lists scenario id records from the scenario_ids config, keeping only those ids for which Config
 * reports a scenario config file.
 */
using System.Collections.Generic;
using Alvario.MyPlanetEarth.Configuration;

namespace Alvario.MyPlanetEarth.Configuration.Templates
{
    [System.Serializable]
    public class ScenarioIdsTemplate : AbstractTemplate
    {
        public static List<ScenarioIdsTemplate> GetConfigs()
        {
            List<ScenarioIdsTemplate> templates = Config.Instance.GetConfigs<ScenarioIdsTemplate>((int)ConfigFilenames.scenario_ids);
            List<ScenarioIdsTemplate> result = new List<ScenarioIdsTemplate>();
            // Keeps the config order and drops ids with no file, so the result can be empty.
            foreach (ScenarioIdsTemplate template in templates)
            {
                if (Config.Instance.HasScenarioConfigFile(template.Id))
                {
                    result.Add(template);
                }
            }
            return result;
        }
    }
}
