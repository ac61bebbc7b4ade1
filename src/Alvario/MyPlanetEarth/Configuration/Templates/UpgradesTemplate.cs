/*
 * Holds upgrade configs, each with three action slots made of an action, a value, a target string
 * and a target id array, plus the building ids the upgrade applies to. The static queries read the
 * upgrades config file and filter it per building. GetAction1 to GetAction3 wrap one slot each as
 * an UpgradeAction for the IUpgradeTemplate interface.
 */
using System.Collections.Generic;
using System.Linq;
using Alvario.MyPlanetEarth.Configuration;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Upgrades;

namespace Alvario.MyPlanetEarth.Configuration.Templates
{
    [System.Serializable]
    public class UpgradesTemplate : AbstractTemplate, IUpgradeTemplate
    {
        public int[] TargetID1;
        public string Action1;
        public float Value1;

        public int[] TargetID2;
        public string Action2;
        public float Value2;

        public int[] TargetID3;
        public string Action3;
        public float Value3;

        public string Target1;
        public string Target2;
        public string Target3;

        public int[] BuildingIDs;

        public int Price;

        public bool GlobalUpgrades;

        public int[] RequiredUpgrade;

        public int DisplayInt;
        public string Field;

        public bool Inactive;

        public int UpgradeStep;
        
        public static List<UpgradesTemplate> GetConfigs()
        {
            return Config.Instance.GetConfigs<UpgradesTemplate>((int)ConfigFilenames.upgrades);
        }

        public static UpgradesTemplate GetConfig(int id)
        {
            return GetConfigs().Find(x => x.Id == id);
        }

        public static List<UpgradesTemplate> GetBuildingUpgrades(BuildingsTemplate template)
        {
            // An upgrade belongs to a building only if it is active, enabled as a feature, lists
            // the building's id and is not locked by the current scenario.
            return GetConfigs().Where(x => !x.Inactive && EnabledFeatures.IsUpgradeEnabled(x) && x.BuildingIDs.Contains(template.Id) 
                                           && !GameManager.Instance.CurrentScenario.LockedUpgrades.Contains(x.Id)).ToList();
        }

        public static bool IsUpgradeAvailable(BuildingsTemplate buildingTemplate, UpgradesTemplate upgradeTemplate)
        {
            // True only when the given upgrade is in the building's filtered list, using
            // List.Contains equality.
            return GetBuildingUpgrades(buildingTemplate).Contains(upgradeTemplate);
        }

        public UpgradeAction GetAction1()
        {
            // Builds slot 1 from Action1, Target1 and Value1. TargetID1 is not carried into the
            // UpgradeAction.
            return new UpgradeAction
            {
                action = Action1,
                target = Target1,
                value = Value1
            };
        }

        public UpgradeAction GetAction2()
        {
            // Slot 2 follows the same pattern and leaves out TargetID2.
            return new UpgradeAction
            {
                action = Action2,
                target = Target2,
                value = Value2
            };
        }

        public UpgradeAction GetAction3()
        {
            // Slot 3 follows the same pattern and leaves out TargetID3.
            return new UpgradeAction
            {
                action = Action3,
                target = Target3,
                value = Value3
            };
        }
    }
}
