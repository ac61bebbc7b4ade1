/*
 * Config record of starting values for ecology, economy, social, energy, money, population and
 * time.
 */
using Alvario.MyPlanetEarth.Configuration;

namespace Alvario.MyPlanetEarth.Configuration.Templates
{
	public class StartValuesTemplate : AbstractTemplate
	{
		public float Ecology;

		public float Economy;

		public float Social;

		public int Energy;

		public int Money;

		public int Population;

		public int Time;
	}
}
