/*
 * Holds trash settings (grid cell position, ecology impact and capacity) read from the trash
 * config file; GetConfig looks up the entry whose Id is 1.
 */
using Alvario.MyPlanetEarth.Configuration;

namespace Alvario.MyPlanetEarth.Configuration.Templates
{
	public class TrashTemplate : AbstractTemplate
	{
		public int CellX;

		public int CellY;

		public float ImpactEcology;

		public float Capacity;

		public static TrashTemplate GetConfig()
		{
			return Config.Instance.GetConfigs<TrashTemplate>((int)ConfigFilenames.trash).Find((TrashTemplate x) => x.Id == 1);
		}
	}
}
