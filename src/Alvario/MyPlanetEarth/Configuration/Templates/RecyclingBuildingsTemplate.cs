/*
 * Holds recycling building config values and static helpers for them. Some helpers read a
 * building's effective values, passing the template's base value through the building's upgrade
 * state. Others query the recyclingbuildings config list from Config.Instance. The store list is
 * filtered by the current scenario's locked buildings and by enabled features.
 */
using System.Collections.Generic;
using System.Linq;

using Alvario.MyPlanetEarth.Configuration;
using Alvario.MyPlanetEarth.Interactables.Buildings.RecyclingBuildings;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Upgrades;

namespace Alvario.MyPlanetEarth.Configuration.Templates
{
    [System.Serializable]
    public class RecyclingBuildingsTemplate : BuildingsTemplate
    {
        public int MaxCapacity;
        public int TimeToRecycle;
        public float RecycleRate;
        public int RecycleAmount;
        public int ItemSpawnChance;

        public static float GetUpgradedMaxCapacity(RecyclingBuilding building)
        {
            // The template's MaxCapacity is the base value that MAX_CAPACITY upgrades are applied
            // to, and the result comes back as a float.
            return building.UpgradeState.ApplyUpgrade(UpgradeConfigToken.UpgradeTargetToken.MAX_CAPACITY, building.Template.MaxCapacity);
        }

        public static float GetUpgradedRecyclingRate(RecyclingBuilding building)
        {
            // Returns the template's RecycleRate as is, with no upgrade state consulted.
            return building.Template.RecycleRate;
        }

        public static int GetUpgradedRecycleTime(RecyclingBuilding building)
        {
            // Returns the template's TimeToRecycle as is, with no upgrade state consulted.
            return building.Template.TimeToRecycle;
        }

        public static int GetUpgradedRecycledEnergy(RecyclingBuilding building)
        {
            // The base is 0, so any recycled energy comes only from RECYCLED_ENERGY upgrades on
            // the building.
            return building.UpgradeState.ApplyUpgrade(UpgradeConfigToken.UpgradeTargetToken.RECYCLED_ENERGY, 0);
        }
        
        public static List<RecyclingBuildingsTemplate> GetConfigs()
        {
            return Config.Instance.GetConfigs<RecyclingBuildingsTemplate>((int)ConfigFilenames.recyclingbuildings);
        }

        public static RecyclingBuildingsTemplate GetConfig(int id)
        {
            // Find returns null when no config has this id.
            return GetConfigs().Find(x => x.Id == id);
        }
        
        public static List<RecyclingBuildingsTemplate> GetBuyableBuildings()
        {
            // A building is buyable only if it is shown in the store, is not locked by the current
            // scenario and is enabled as a feature.
            return GetConfigs().Where(x => x.ShowInStore && !GameManager.Instance.CurrentScenario.LockedBuildings.Contains(x.Id)
                && EnabledFeatures.IsBuildingEnabled(x)).ToList();
        }
    }
}
