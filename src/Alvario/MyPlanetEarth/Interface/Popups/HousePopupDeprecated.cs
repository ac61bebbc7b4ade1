/*
 * Extends the building popup for houses. Setup sets a translated title from the house template,
 * subscribes to the building's upgrade-unlock event and shows detail info. LoadContent shows the
 * house panel only for category 0 and fills it with maximum population, the social percentage,
 * upgraded trash and upgraded energy need. When an upgrade unlocks, the popup refreshes, and the
 * "MediumHouse" and "BigHouse" upgrades retitle it from house configs 30 and 31.
 */
using TMPro;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class HousePopupDeprecated : BuildingPopupDeprecated
    {
        #region ========== Serialize Fields ==========

        [Header("HousePopup References")]
        [SerializeField] private TextMeshProUGUI title = null;

        [SerializeField] private LayoutGroup content = null;

        [SerializeField] private TextMeshProUGUI textYearlyRevenue = null;
        [SerializeField] private TextMeshProUGUI textHappiness = null;
        [SerializeField] private TextMeshProUGUI textTrashProduced = null;
        [SerializeField] private TextMeshProUGUI textEnergyNeed = null;

        #endregion ========== Serialize Fields ==========
        #region ========== Setup ==========

        protected override void Setup(params object[] arguments)
        {
            base.Setup(arguments);

            // The cast requires the popup's building to be a House; any other building type throws
            // here.
            title.text = TranslationManager.Instance.GetTranslation(((House)building).Template.Name);
            building.UpgradeState.OnUnlockUpgrade += UpdateTemplate;

            ShowDetailInfo();
        }

        #endregion ========== Setup ==========

        protected override void LoadContent(int categoryIndex)
        {
            base.LoadContent(categoryIndex);

            // The base content still loads when no panel is assigned; only the house fields are
            // skipped.
            if (content == null)
                return;

            // The house panel is visible for category 0 only, and every other category hides it.
            content.gameObject.SetActive(categoryIndex == 0);

            // Set the content data
            House houseObject = (House)building;

            if (categoryIndex == 0)
            {
                textYearlyRevenue.text = ((HousesTemplate)houseObject.Template).MaxPopulation.ToString();
                // This shows two decimals, while the game-over popup shows one.
                textHappiness.text = ((GameManager.Instance.Social / GameManager.Instance.MaxSocial) * 100f).ToString("0.00") + "%";
                textTrashProduced.text = BuildingsTemplate.GetUpgradedTrash(houseObject).ToString("0.000");
                textEnergyNeed.text = BuildingsTemplate.GetUpgradedRequiredEnergy(houseObject).ToString();
            }
        }

        /// <summary>
        /// Refresh runs on every unlocked upgrade, but only the two named upgrade templates change
        /// the title; any other upgrade keeps the current one.
        /// </summary>
        private void UpdateTemplate(UpgradesTemplate template)
        {
            base.Refresh();

            if (template.Name == "MediumHouse")
            {
                title.text = TranslationManager.Instance.GetTranslation(HousesTemplate.GetConfig(30).Name);
            }
            else if (template.Name == "BigHouse")
            {
                title.text = TranslationManager.Instance.GetTranslation(HousesTemplate.GetConfig(31).Name);
            }
        }
    }
}
