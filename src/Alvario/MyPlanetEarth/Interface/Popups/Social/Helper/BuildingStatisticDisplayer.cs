/*
 * Builds one townhall row that sums up every building of a single template: its icon, its
 * translated name, how many buildings there are, and the summed upgraded ecology, social and
 * economy impacts. LoadResource fetches the row prefab and HasBuildings tests whether the template
 * has any building. Setup fills an instance and hands the three sums to
 * GeneralStatisticsDisplayer's static icon helpers.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using JaldaVex;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Interface.Popups.Social.Helper
{
    public class BuildingStatisticDisplayer : MonoBehaviour
    {
        #region References

        [Header("References")]
        [SerializeField] private Image icon = null;
        [SerializeField] private TextMeshProUGUI nameText = null;
        [SerializeField] private TextMeshProUGUI countText = null;
        [SerializeField] private Image impactIcon1 = null;
        [SerializeField] private Image impactIcon2 = null;
        [SerializeField] private Image impactIcon3 = null;
        [SerializeField] private TextMeshProUGUI impactText1 = null;
        [SerializeField] private TextMeshProUGUI impactText2 = null;
        [SerializeField] private TextMeshProUGUI impactText3 = null;

        #endregion
        
        #region InternStatic

        /// <summary>
        /// Returns the load operation for the prefab, not the prefab itself, so the asset is usable
        /// only once that operation completes.
        /// </summary>
        public static AssetLoadOperation<GameObject> LoadResource()
        {
            return ResourceManager.Instance.LoadRessource<GameObject>("Interface/Popups/Helper/Townhall/BuildingStatisticDisplayer.prefab");
        }

        /// <summary>
        /// True when BuildingManager lists at least one building for the template's Id; Any stops
        /// at the first element it finds.
        /// </summary>
        public static bool HasBuildings(BuildingsTemplate template)
        {
            return BuildingManager.Instance.GetBuildings(template.Id).Any();
        }

        #endregion

        public void Setup(BuildingsTemplate template)
        {
            IconLoader.LoadBuildingIcon(template, icon);
            var buildingsList = BuildingManager.Instance.GetBuildings(template.Id);
            nameText.text = TranslationManager.Instance.GetTranslation(template.Name);
            countText.text = buildingsList.Count.ToString();
            // The sums start at zero, so a template with no buildings shows a count of 0 and three
            // 0.00 values whose icons SetupIcon hides.
            float ecologyImpactSum = 0;
            float economyImpactSum = 0;
            float socialImpactSum = 0;
            // Each building adds its upgraded impact rather than the template's base value; for
            // example, buildings at ecology -0.4 and 0.1 give -0.3.
            foreach (Building building in buildingsList)
            {
                ecologyImpactSum += BuildingsTemplate.GetUpgradedImpactEcology(building);
                economyImpactSum += BuildingsTemplate.GetUpgradedImpactEconomy(building);
                socialImpactSum += BuildingsTemplate.GetUpgradedImpactSocial(building);
            }
            
            // Slots are ecology, social, economy, the same order every GeneralStatisticsDisplayer
            // row uses, although the sums are built in a different order.
            GeneralStatisticsDisplayer.SetupEcologyIcon(ecologyImpactSum, impactText1, impactIcon1);
            GeneralStatisticsDisplayer.SetupSocialIcon(socialImpactSum, impactText2, impactIcon2);
            GeneralStatisticsDisplayer.SetupEconomyIcon(economyImpactSum, impactText3, impactIcon3);
        }
    }
}
