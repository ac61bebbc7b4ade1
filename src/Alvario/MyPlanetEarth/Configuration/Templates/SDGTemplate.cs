/*
 * Reads SDG config records from the sdgs config file, either as the whole list or as one record by
 * id.
 */
using System.Collections.Generic;
using Alvario.MyPlanetEarth.Configuration;

namespace Alvario.MyPlanetEarth.Configuration.Templates
{
	public class SDGTemplate : AbstractTemplate
	{
		public static List<SDGTemplate> GetConfigs()
		{
			return Config.Instance.GetConfigs<SDGTemplate>((int)ConfigFilenames.sdgs);
		}

		public static SDGTemplate GetConfig(int id)
		{
			// Returns null when no record has this id.
			return GetConfigs().Find((SDGTemplate x) => x.Id == id);
		}
	}
}
