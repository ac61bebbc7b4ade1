/*
 * Builds townhall statistic rows for city-wide quantities: traffic, free and used space, trash,
 * forest, unemployment, population and energy shortages, the total of all buildings, and upgrades.
 * Setup picks the row type, and one private method per type sets the row icon, the translated name
 * and a count. That method then reads the matching ecology/social/economy triple from
 * GameManager.Instance.BNEImpacts. Every row here, and BuildingStatisticDisplayer too, sends those
 * three values through the public static Setup*Icon helpers into slots 1, 2 and 3. All three
 * helpers end in SetupIcon, which writes the magnitude as text, sets visibility, and assigns a
 * plus or minus sprite once its load finishes.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using JaldaVex;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Utility;

namespace Alvario.MyPlanetEarth.Interface.Popups.Social.Helper
{
    public class GeneralStatisticsDisplayer : MonoBehaviour
    {
        #region References

        [Header("References")]
        [SerializeField] private Image icon = null;
        [SerializeField] private TextMeshProUGUI nameText = null;
        [SerializeField] private TextMeshProUGUI countText = null;
        /// <summary>
        /// In every row method, impactIcon1/impactText1 hold ecology, slot 2 holds social and slot
        /// 3 holds economy; keep that order when adding a row so the columns line up.
        /// </summary>
        [SerializeField] private Image impactIcon1 = null;
        [SerializeField] private Image impactIcon2 = null;
        [SerializeField] private Image impactIcon3 = null;
        [SerializeField] private TextMeshProUGUI impactText1 = null;
        [SerializeField] private TextMeshProUGUI impactText2 = null;
        [SerializeField] private TextMeshProUGUI impactText3 = null;

        #endregion
        
        #region InternStatic

        /// <summary>
        /// Returns the pending load of the shared row prefab; one prefab serves every row type, and
        /// Setup then decides which content it shows.
        /// </summary>
        public static AssetLoadOperation<GameObject> LoadResource()
        {
            return ResourceManager.Instance.LoadRessource<GameObject>("Interface/Popups/Helper/Townhall/GeneralStatisticDisplayer.prefab");
        }

        #endregion

        #region Setup

        /// <summary>
        /// Each case reads the current manager values once. Only these private methods write the
        /// row's fields, so the row shows a snapshot until Setup runs again.
        /// </summary>
        public void Setup(GeneralStatisticsRowType rowType)
        {
            switch (rowType)
            {
                case GeneralStatisticsRowType.TRAFFIC:
                    SetupTrafficRow();
                    break;
                case GeneralStatisticsRowType.FREE_SPACE:
                    SetupFreeSpaceRow();
                    break;
                case GeneralStatisticsRowType.USED_SPACE:
                    SetupUsedSpaceRow();
                    break;
                // The default sits in the middle, but C# matches cases regardless of order. A row
                // type without a case leaves every field as the prefab had it.
                default:
                    break;
                case GeneralStatisticsRowType.TRASH:
                    SetupTrashRow();
                    break;
                case GeneralStatisticsRowType.FOREST:
                    SetupForestRow();
                    break;
                case GeneralStatisticsRowType.BUILDING_TOTAL_IMPACT:
                    SetupTotalBuildingImpactRow();
                    break;
                case GeneralStatisticsRowType.UNEMPLOYMENT:
                    SetupUnemploymentImpactRow();
                    break;
                case GeneralStatisticsRowType.POPULATION_SHORTAGE:
                    SetupPopulationShortageImpactRow();
                    break;
                case GeneralStatisticsRowType.ENERGY_SHORTAGE:
                    SetupEnergyShortageImpactRow();
                    break;
                case GeneralStatisticsRowType.UPGRADES:
                    SetupUpgradesImpactRow();
                    break;
            }
        }
        
        /// <summary>
        /// Unlike the other rows, this one has no count value and loads its icon under the name
        /// "empty". Its three impacts come from BNEImpacts.UpgradesImpact.
        /// </summary>
        private void SetupUpgradesImpactRow()
        {
            IconLoader.LoadIcon("empty", icon);
            
            nameText.text = TranslationManager.Instance.GetTranslation("upgradeImpacts");
            countText.text = "";
            
            // #################################################
            // Ökologie
            // #################################################
            SetupEcologyIcon(GameManager.Instance.BNEImpacts.UpgradesImpact.ecology, impactText1, impactIcon1);

            // #################################################
            // Soziales
            // #################################################
            SetupSocialIcon(GameManager.Instance.BNEImpacts.UpgradesImpact.social, impactText2, impactIcon2);
            
            // #################################################
            // Wirtschaft
            // #################################################
            SetupEconomyIcon(GameManager.Instance.BNEImpacts.UpgradesImpact.economy, impactText3, impactIcon3);
        }

        #region Statistics Rows

        /// <summary>
        /// Traffic reads its count from GameValues.Traffic through GetValue and its impacts from
        /// BNEImpacts.TrafficImpact, so these two values can come from different objects.
        /// </summary>
        private void SetupTrafficRow()
        {
            IconLoader.LoadIcon("Icn_Traffic", icon);
            
            nameText.text = TranslationManager.Instance.GetTranslation("traffic");
            countText.text = GameManager.Instance.GameValues.Traffic.GetValue().ToString();
            
            // #################################################
            // Ökologie
            // #################################################
            SetupEcologyIcon(GameManager.Instance.BNEImpacts.TrafficImpact.ecology, impactText1, impactIcon1);

            // #################################################
            // Soziales
            // #################################################
            SetupSocialIcon(GameManager.Instance.BNEImpacts.TrafficImpact.social, impactText2, impactIcon2);
            
            // #################################################
            // Wirtschaft
            // #################################################
            SetupEconomyIcon(GameManager.Instance.BNEImpacts.TrafficImpact.economy, impactText3, impactIcon3);
        }

        /// <summary>
        /// Free space pairs the GameValues.FreeSpace count with BNEImpacts.UnusedSpaceImpact. The
        /// impact field has a different name from the count, so check both when changing either.
        /// </summary>
        private void SetupFreeSpaceRow()
        {
            IconLoader.LoadIcon("Icn_Freespace", icon);
            
            nameText.text = TranslationManager.Instance.GetTranslation("freeSpace");
            countText.text = GameManager.Instance.GameValues.FreeSpace.GetValue().ToString();

            // #################################################
            // Ökologie
            // #################################################
            SetupEcologyIcon(GameManager.Instance.BNEImpacts.UnusedSpaceImpact.ecology, impactText1, impactIcon1);

            // #################################################
            // Soziales
            // #################################################
            SetupSocialIcon(GameManager.Instance.BNEImpacts.UnusedSpaceImpact.social, impactText2, impactIcon2);
            
            // #################################################
            // Wirtschaft
            // #################################################
            SetupEconomyIcon(GameManager.Instance.BNEImpacts.UnusedSpaceImpact.economy, impactText3, impactIcon3);
        }

        /// <summary>
        /// Used space shares the free-space icon but takes its count from BNEImpacts.BuiltSpace
        /// rather than from GameValues, and its impacts from BuiltSpaceImpact.
        /// </summary>
        private void SetupUsedSpaceRow()
        {
            IconLoader.LoadIcon("Icn_Freespace", icon);
            
            nameText.text = TranslationManager.Instance.GetTranslation("usedSpace");
            countText.text = GameManager.Instance.BNEImpacts.BuiltSpace.ToString();

            // #################################################
            // Ökologie
            // #################################################
            SetupEcologyIcon(GameManager.Instance.BNEImpacts.BuiltSpaceImpact.ecology, impactText1, impactIcon1);

            // #################################################
            // Soziales
            // #################################################
            SetupSocialIcon(GameManager.Instance.BNEImpacts.BuiltSpaceImpact.social, impactText2, impactIcon2);
            
            // #################################################
            // Wirtschaft
            // #################################################
            SetupEconomyIcon(GameManager.Instance.BNEImpacts.BuiltSpaceImpact.economy, impactText3, impactIcon3);
        }
        
        /// <summary>
        /// The count is the number of every building known to BuildingManager, across all
        /// templates. The impacts are the aggregate TotalBuildingImpact, not a sum computed here as
        /// BuildingStatisticDisplayer does for one template.
        /// </summary>
        private void SetupTotalBuildingImpactRow()
        {
            IconLoader.LoadIcon("icn_build", icon);

            nameText.text = TranslationManager.Instance.GetTranslation("totalBuildingImpacts");
            countText.text = BuildingManager.Instance.GetBuildings().Count.ToString();

            // #################################################
            // Ökologie
            // #################################################
            SetupEcologyIcon(GameManager.Instance.BNEImpacts.TotalBuildingImpact.ecology, impactText1, impactIcon1);

            // #################################################
            // Soziales
            // #################################################
            SetupSocialIcon(GameManager.Instance.BNEImpacts.TotalBuildingImpact.social, impactText2, impactIcon2);
            
            // #################################################
            // Wirtschaft
            // #################################################
            SetupEconomyIcon(GameManager.Instance.BNEImpacts.TotalBuildingImpact.economy, impactText3, impactIcon3);
        }

        /// <summary>
        /// The count is the number of buildings BuildingManager reports as undersupplied, shown
        /// under the "StartValuesEnergy" translation key with the pause-condition icon.
        /// </summary>
        private void SetupEnergyShortageImpactRow()
        {
            IconLoader.LoadIcon("PauseConditions/NoEnergy", icon);

            nameText.text = TranslationManager.Instance.GetTranslation("StartValuesEnergy");
            countText.text = BuildingManager.Instance.GetUndersuppliedBuildingCount().ToString();

            // #################################################
            // Ökologie
            // #################################################
            SetupEcologyIcon(GameManager.Instance.BNEImpacts.EnergyShortageImpact.ecology, impactText1, impactIcon1);

            // #################################################
            // Soziales
            // #################################################
            SetupSocialIcon(GameManager.Instance.BNEImpacts.EnergyShortageImpact.social, impactText2, impactIcon2);
            
            // #################################################
            // Wirtschaft
            // #################################################
            SetupEconomyIcon(GameManager.Instance.BNEImpacts.EnergyShortageImpact.economy, impactText3, impactIcon3);
        }

        /// <summary>
        /// Shares the pause-condition population icon with the population shortage row; the count
        /// is BNEImpacts.Unemployment, shown under the "StartValuesPopulation" key.
        /// </summary>
        private void SetupUnemploymentImpactRow()
        {
            IconLoader.LoadIcon("PauseConditions/NoPopulation", icon);

            nameText.text = TranslationManager.Instance.GetTranslation("StartValuesPopulation");
            countText.text = GameManager.Instance.BNEImpacts.Unemployment.ToString();

            // #################################################
            // Ökologie
            // #################################################
            SetupEcologyIcon(GameManager.Instance.BNEImpacts.UnemploymentImpact.ecology, impactText1, impactIcon1);

            // #################################################
            // Soziales
            // #################################################
            SetupSocialIcon(GameManager.Instance.BNEImpacts.UnemploymentImpact.social, impactText2, impactIcon2);
            
            // #################################################
            // Wirtschaft
            // #################################################
            SetupEconomyIcon(GameManager.Instance.BNEImpacts.UnemploymentImpact.economy, impactText3, impactIcon3);
        }

        /// <summary>
        /// Same icon as the unemployment row, but the count is BNEImpacts.MissingPopulation and the
        /// impacts are PopulationShortageImpact, so only the name and numbers tell the two rows
        /// apart.
        /// </summary>
        private void SetupPopulationShortageImpactRow()
        {
            IconLoader.LoadIcon("PauseConditions/NoPopulation", icon);

            nameText.text = TranslationManager.Instance.GetTranslation("PopulationShortage");
            countText.text = GameManager.Instance.BNEImpacts.MissingPopulation.ToString();

            // #################################################
            // Ökologie
            // #################################################
            SetupEcologyIcon(GameManager.Instance.BNEImpacts.PopulationShortageImpact.ecology, impactText1, impactIcon1);

            // #################################################
            // Soziales
            // #################################################
            SetupSocialIcon(GameManager.Instance.BNEImpacts.PopulationShortageImpact.social, impactText2, impactIcon2);
            
            // #################################################
            // Wirtschaft
            // #################################################
            SetupEconomyIcon(GameManager.Instance.BNEImpacts.PopulationShortageImpact.economy, impactText3, impactIcon3);
        }

        /// <summary>
        /// The count is BNEImpacts.UnmanagedTrash, and its impacts come from TrashImpact on the
        /// same object.
        /// </summary>
        private void SetupTrashRow()
        {
            IconLoader.LoadIcon("Icn_Trash", icon);

            nameText.text = TranslationManager.Instance.GetTranslation("Trash");
            countText.text = GameManager.Instance.BNEImpacts.UnmanagedTrash.ToString();

            // #################################################
            // Ökologie
            // #################################################
            SetupEcologyIcon(GameManager.Instance.BNEImpacts.TrashImpact.ecology, impactText1, impactIcon1);

            // #################################################
            // Soziales
            // #################################################
            SetupSocialIcon(GameManager.Instance.BNEImpacts.TrashImpact.social, impactText2, impactIcon2);
            
            // #################################################
            // Wirtschaft
            // #################################################
            SetupEconomyIcon(GameManager.Instance.BNEImpacts.TrashImpact.economy, impactText3, impactIcon3);
        }

        /// <summary>
        /// Forest reads its count from GameValues.Forest through GetValue, like traffic and free
        /// space, and its impacts from BNEImpacts.ForestImpact.
        /// </summary>
        private void SetupForestRow()
        {
            IconLoader.LoadIcon("Icn_Forest", icon);

            nameText.text = TranslationManager.Instance.GetTranslation("Forest");
            countText.text = GameManager.Instance.GameValues.Forest.GetValue().ToString();

            // #################################################
            // Ökologie
            // #################################################
            SetupEcologyIcon(GameManager.Instance.BNEImpacts.ForestImpact.ecology, impactText1, impactIcon1);

            // #################################################
            // Soziales
            // #################################################
            SetupSocialIcon(GameManager.Instance.BNEImpacts.ForestImpact.social, impactText2, impactIcon2);
            
            // #################################################
            // Wirtschaft
            // #################################################
            SetupEconomyIcon(GameManager.Instance.BNEImpacts.ForestImpact.economy, impactText3, impactIcon3);
        }
        
        #endregion
        
        #region Impact Icons

        /// <summary>
        /// Loads the plus sprite only for a strictly positive impact; zero and negative impacts
        /// load the minus sprite. A zero impact then hides the icon in SetupIcon anyway. Public and
        /// static so that other displayers can fill their own slots.
        /// </summary>
        public static void SetupEcologyIcon(float impact, TextMeshProUGUI text, Image icon)
        {
            var impact1AssetOperation = impact > 0 ? IconLoader.LoadIcon("IcnEcology_Plus") : IconLoader.LoadIcon("IcnEcology_Minus");
            SetupIcon(impact, text, icon, impact1AssetOperation);
        }
        
        /// <summary>
        /// Same rule as SetupEcologyIcon: strictly positive selects the economy plus sprite,
        /// anything else selects minus.
        /// </summary>
        public static void SetupEconomyIcon(float impact, TextMeshProUGUI text, Image icon)
        {
            var impact1AssetOperation = impact > 0 ? IconLoader.LoadIcon("IcnEconomy_Plus") : IconLoader.LoadIcon("IcnEconomy_Minus");
            SetupIcon(impact, text, icon, impact1AssetOperation);
        }
        
        /// <summary>
        /// Same rule with the social sprites; in every row of this file the result goes into slot
        /// 2.
        /// </summary>
        public static void SetupSocialIcon(float impact, TextMeshProUGUI text, Image icon)
        {
            var impact1AssetOperation = impact > 0 ? IconLoader.LoadIcon("IcnSocial_Plus") : IconLoader.LoadIcon("IcnSocial_Minus");
            SetupIcon(impact, text, icon, impact1AssetOperation);
        }

        /// <summary>
        /// The sprite is assigned in the OnDone callback, while the text and visibility are written
        /// at once, so the number can appear before its icon. The sign shows only through the
        /// chosen sprite; the text is never negative.
        /// </summary>
        private static void SetupIcon(float impact, TextMeshProUGUI text, Image icon, AssetLoadOperation<Sprite> assetLoadOperation)
        {
            assetLoadOperation.OnDone += x => { icon.sprite = x.Asset; };

            // Truncate runs before Abs, and the result is printed with two decimals: an impact
            // whose truncated value is -2.5 shows "2.50" next to a minus sprite.
            var value = Mathf.Abs(impact.Truncate());
            text.text = value.ToString("0.00");
            // The icon hides when the magnitude is below 0.01, so an impact of 0 still writes
            // "0.00" but shows no icon.
            icon.gameObject.SetActive(value >= 0.01f);
        }

        #endregion
        
        #endregion
    }
}
