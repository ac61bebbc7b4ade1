/*
 * Win-stat records are grouped by a category id. A lookup for a scenario uses that scenario's
 * category and falls back to the default category 1 when the category has no rows.
 */
using System.Collections.Generic;
using System.Linq;
using Alvario.MyPlanetEarth.Configuration;

namespace Alvario.MyPlanetEarth.Configuration.Templates
{
	public class ScenarioWinStatsTemplate : AbstractTemplate
	{
		public int SzenarioID;

		public string[] Target;

		public string Value;

		public int Priority;

		public string MissionTitle;

		public string MissionDescription;

		public string Action;

		private const int DEFAULT_CATEGORY_ID = 1;

		public static List<ScenarioWinStatsTemplate> GetConfigs()
		{
			return Config.Instance.GetConfigs<ScenarioWinStatsTemplate>((int)ConfigFilenames.scenario_winstats);
		}
		
		public static List<ScenarioWinStatsTemplate> GetConfigs(ScenariosTemplate template)
		{
			// Matches SzenarioID against the scenario's CategoryID, not its Id.
			var result = GetConfigs().Where(x => x.SzenarioID == template.CategoryID).ToList();

			// For example, category 3 with no rows yields the category 1 rows. If category 1 also
			// has none, the result is an empty list.
			return result.Any() ? result : GetDefault();
		}

		private static List<ScenarioWinStatsTemplate> GetDefault()
		{
			return GetConfigs().Where(x => x.SzenarioID == DEFAULT_CATEGORY_ID).ToList();
		}
	}
}
