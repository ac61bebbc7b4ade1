/*
 * Global upgrades from the GLOBAL_UPGRADES export. Each row holds up to three action/target/value
 * slots and the building Ids it concerns. The lookups filter rows by building Id and, for
 * unlockable ones, by the current scenario's lock list. The GetAction methods package each slot as
 * an UpgradeAction.
 */
using System.Collections.Generic;
using System.Linq;
using Alvario.MyPlanetEarth.DataExport;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Upgrades;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Configuration.Templates
{
    [System.Serializable]
    public class GlobalUpgradesTemplate : AbstractTemplate, IUpgradeTemplate
    {
        /// <summary>
        /// Slot N is made of ActionN, TargetN and ValueN; GetActionN combines exactly these three.
        /// </summary>
        public string Action1;
        public float Value1;
        public string Action2;
        public float Value2;
        public string Action3;
        public float Value3;
        public string Target1;
        public string Target2;
        public string Target3;
        /// <summary>
        /// Building template Ids this upgrade is listed under; it is matched against
        /// BuildingsTemplate.Id.
        /// </summary>
        public int[] BuildingIDs;
        public int Price;
        public int[] RequiredUpgrade;
        public int DisplayInt;
        public int UpgradeStep;

        public static List<GlobalUpgradesTemplate> GetConfigs()
        {
            return Config.Instance.GetConfigs<GlobalUpgradesTemplate>((int)ExportType.GLOBAL_UPGRADES);
        }

        public static GlobalUpgradesTemplate GetConfig(int id)
        {
            return GetConfigs().Find(x => x.Id == id);
        }

        public static List<GlobalUpgradesTemplate> GetBuildingGlobalUpgrades(BuildingsTemplate template)
        {
            // Returns every upgrade listing the building, including those the current scenario
            // locks.
            return GetConfigs().Where(x => x.BuildingIDs.Contains(template.Id)).ToList();
        }

        public static List<GlobalUpgradesTemplate> GetUnlockableBuildingGlobalUpgrades(BuildingsTemplate template)
        {
            // Same match as GetBuildingGlobalUpgrades, minus Ids in
            // CurrentScenario.LockedGlobalUpgrades.
            return GetConfigs().Where(x => x.BuildingIDs.Contains(template.Id) && !GameManager.Instance.CurrentScenario.LockedGlobalUpgrades.Contains(x.Id)).ToList();
        }

        /// <summary>
        /// Each call builds a new UpgradeAction from the current field values.
        /// </summary>
        public UpgradeAction GetAction1()
        {
            return new UpgradeAction()
            {
                action = Action1,
                target = Target1,
                value = Value1
            };
        }

        public UpgradeAction GetAction2()
        {
            return new UpgradeAction()
            {
                action = Action2,
                target = Target2,
                value = Value2
            };
        }

        public UpgradeAction GetAction3()
        {
            return new UpgradeAction()
            {
                action = Action3,
                target = Target3,
                value = Value3
            };
        }
    }
}
