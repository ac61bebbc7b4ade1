/*
 * Adds energy output, fuel item and emission stats to buildings. It also provides upgrade-adjusted
 * production values and the subset of energy buildings offered in the store.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Alvario.MyPlanetEarth.DataExport;
using Alvario.MyPlanetEarth.Interactables.Buildings.EnergyBuildings;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Upgrades;


namespace Alvario.MyPlanetEarth.Configuration.Templates
{
    [Serializable]
    public class EnergyBuildingsTemplate : BuildingsTemplate
    {
        public int ProducedEnergy;
        public int RequiredItem;
        public int ItemAmount;
        public int Emission;

        public static float GetUpgradedResourceTime(ProductEnergyBuilding building)
        {
            // A product building with no ResourceTemplate gets a fixed 60 instead of an upgraded
            // value.
            if (building.ResourceTemplate == null) return 60;
            return building.UpgradeState.ApplyUpgrade(UpgradeConfigToken.UpgradeTargetToken.RESOURCE_TIME, building.ResourceTemplate.Value);
        }

        public static int GetUpgradedProducedEnergy(EnergyBuilding building)
        {
            // Reads ProducedEnergy from the building's Template and applies that building's
            // PRODUCED_ENERGY upgrade.
            return building.UpgradeState.ApplyUpgrade(UpgradeConfigToken.UpgradeTargetToken.PRODUCED_ENERGY, building.Template.ProducedEnergy);
        }

        public static List<EnergyBuildingsTemplate> GetConfigs()
        {
            return Config.Instance.GetConfigs<EnergyBuildingsTemplate>((int)ExportType.BUILDING_ENERGY);
        }

        public static List<EnergyBuildingsTemplate> GetBuyableBuildings()
        {
            // A building is offered only if ShowInStore is set, the current scenario does not list
            // its Id in LockedBuildings, and EnabledFeatures.IsBuildingEnabled accepts it.
            return GetConfigs().Where(x => x.ShowInStore && !GameManager.Instance.CurrentScenario.LockedBuildings.Contains(x.Id) && EnabledFeatures.IsBuildingEnabled(x)).ToList();
        }
    }
}
