/*
 * Shows a building's upgrades as current/total and hides itself when the total is 0. Setup picks a
 * counting rule by building type, checked in order: University counts only unlocked technologies,
 * School adds unlocked education programs to its own upgrades, CultureCentrum and Townhall add the
 * unlocked global upgrades of their template, and every other building counts only its own
 * upgrades.
 */
using TMPro;
using UnityEngine;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interactables.Buildings.SocialBuildings;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class UpgradeCountDisplay : MonoBehaviour
    {
        [SerializeField]
        TMP_Text _countText;

        public void Setup(Building building)
        {
            // Each type check returns on a match, so a subclass that matches an earlier branch
            // never reaches a later one.
            if (building is University)
            {
                SetupUniversity();
                return;
            }

            if (building is School)
            {
                SetupSchool(building);
                return;
            }

            if (building is CultureCentrum || building is Townhall)
            {
                SetupGlobalUpgradesBuilding(building);
                return;
            }

            SetupBuilding(building);

        }

        void SetupBuilding(Building building)
        {
            var currentUpgradeCount = building.UpgradeState.GetUpgradeCount();
            var totalUpgradeCount = UpgradesTemplate.GetBuildingUpgrades(building.Template).Count;
            Setup(currentUpgradeCount, totalUpgradeCount);
        }

        void SetupUniversity()
        {
            // The University rule ignores the building's own upgrade state and shows game-wide
            // technology progress.
            var totalUpgradeCount = TechnologiesTemplate.GetUnlockableTechnologies().Count;
            var currentUpgradeCount = GameManager.Instance.TechnologyUpgrades.GetUnlockedTechnologyCount();
            Setup(currentUpgradeCount, totalUpgradeCount);
        }

        void SetupSchool(Building building)
        {
            var globalUpgrades = EducationProgramTemplate.GetUnlockableEducationPrograms();
            var buildingUpgrades = UpgradesTemplate.GetBuildingUpgrades(building.Template);
            var totalUpgradeCount = globalUpgrades.Count + buildingUpgrades.Count;
            var currentUpgradeCount = building.UpgradeState.GetUpgradeCount();
            currentUpgradeCount += GameManager.Instance.EducationProgramUpgrades.GetUnlockedEducationProgramCount();
            Setup(currentUpgradeCount, totalUpgradeCount);
        }

        void SetupGlobalUpgradesBuilding(Building building)
        {
            var globalUpgrades = GlobalUpgradesTemplate.GetUnlockableBuildingGlobalUpgrades(building.Template);
            var buildingUpgrades = UpgradesTemplate.GetBuildingUpgrades(building.Template);
            var totalUpgradeCount = globalUpgrades.Count + buildingUpgrades.Count;
            var currentUpgradeCount = building.UpgradeState.GetUpgradeCount();

            // Counts only unlocked global upgrades that are in this template's unlockable list: 2
            // own upgrades plus 1 matching unlocked global upgrade gives 3.
            foreach (var upgrade in GameManager.Instance.GlobalUpgrades.UnlockedGlobalUpgrades)
            {
                if (globalUpgrades.Contains(upgrade))
                {
                    currentUpgradeCount++;
                }
            }
            Setup(currentUpgradeCount, totalUpgradeCount);
        }

        void Setup(int current, int total)
        {
            // A total of 0 hides the counter; the text is still written, so 3 of 5 shows "3/5".
            gameObject.SetActive(total > 0);
            _countText.text = $"{current}/{total}";
        }
    }
}
