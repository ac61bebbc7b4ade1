/*
 * House buildings from the BUILDING_HOUSES export, adding tax, population and consumption timing
 * to the building stats. It offers lookup by Id and the store-visible subset.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Alvario.MyPlanetEarth.DataExport;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Configuration.Templates
{
    public class HousesTemplate : BuildingsTemplate
    {
        public int TaxLimit;
        public int TaxTime;
        public int MaxPopulation;
        public int NoEnergyImpactSocial;
        public int TimeToConsumeRequest;



        public static List<HousesTemplate> GetConfigs()
        {
            return Config.Instance.GetConfigs<HousesTemplate>((int) ExportType.BUILDING_HOUSES);
        }

        public static HousesTemplate GetConfig(int id)
        {
            return GetConfigs().Find(x => x.Id == id);
        }

        public static List<HousesTemplate> GetBuyableBuildings()
        {
            // Same three-part store filter as energy buildings: ShowInStore, not locked by the
            // current scenario, and enabled by EnabledFeatures.
            return GetConfigs().Where(x => x.ShowInStore && !GameManager.Instance.CurrentScenario.LockedBuildings.Contains(x.Id) && EnabledFeatures.IsBuildingEnabled(x)).ToList();
        }
    }
}
