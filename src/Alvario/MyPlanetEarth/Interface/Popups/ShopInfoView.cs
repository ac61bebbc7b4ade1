/*
 * Shop preview of a building template that has not been built yet. Setup fills the header, icon,
 * base impacts, info block and either a product view or a description, rebuilds the requirement
 * bar, and then sets up the buy button. The button is enabled only if the player has enough money
 * and all required technologies are unlocked. A click plays a sound if a sound manager exists,
 * buys the building and closes the shop popup.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interface.Popups.Helper;
using Alvario.MyPlanetEarth.Interface.Popups.Helper.Upgrades;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Utility;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class ShopInfoView : MonoBehaviour
    {
        [SerializeField] private TMP_Text _headerText;
        [SerializeField] private Image _buildingIcon;
        [SerializeField] private BNEImpactDisplay _bneImpactDisplay;
        [SerializeField] private BuildingInfo _buildingInfo;
        [SerializeField] private TMP_Text _buildingDescription;
        [SerializeField] private SimpleProductView _simpleProductView;
        [SerializeField] private TitledUpgradeBar _titledUpgradeBar;
        [SerializeField] private Button _button;
        private BuildingsTemplate _template;

        /// <summary>
        /// Exposes the buy button so callers can reach it directly.
        /// </summary>
        public Button BuyButton => _button;

        public void Setup(BuildingsTemplate template)
        {
            // On null, the view keeps whatever template it showed before.
            if(template == null) return;
            _template = template;
            _headerText.text = TranslationManager.Instance.GetTranslation(template.Name);
            IconLoader.LoadBuildingIcon(template, _buildingIcon);
            _bneImpactDisplay.Setup(template);
            _buildingInfo.Setup(template, BuildingInfoType.STANDARD);
            // Production and resource templates both feed the product view; any other template
            // type leaves it unchanged.
            if(template is ProductionBuildingsTemplate productionBuildingTemplate)
            {
                _simpleProductView.Setup(productionBuildingTemplate);
            }
            else if (template is RessourceBuildingTemplate ressourceBuildingTemplate)
            {
                _simpleProductView.Setup(ressourceBuildingTemplate);
            }
            _buildingDescription.text = TranslationManager.Instance.GetTranslation(template.Name + "_description");
            // Product buildings show the product view in place of the description, so exactly one
            // of the two is active.
            _buildingDescription.gameObject.SetActive(!IsProductBuilding(template));
            _simpleProductView.gameObject.SetActive(IsProductBuilding(template));
            
            // The bar is cleared first so requirements from a previously shown template do not
            // remain; the info text and requirements are set before Setup builds the bar.
            _titledUpgradeBar.ClearUpgrades();
            _titledUpgradeBar.SetInfoText("upgradeBarBuildingNoRequirements");
            _titledUpgradeBar.AddRequirements(template);
            _titledUpgradeBar.Setup();
            
            SetupButton(template);
            // Rebuilds the layout because the content and active children above can change size.
            UIUtility.RebuildLayout(gameObject);
        }

        private bool IsProductBuilding(BuildingsTemplate template)
        {
            return template is ProductionBuildingsTemplate || template is RessourceBuildingTemplate;
        }

        private void SetupButton(BuildingsTemplate template)
        {
            ButtonUtility.SetButtonText(_button, template.BuildPrice.ToString() + " <sprite index=0>");
            // The money check comes first, so a player who lacks both money and technologies sees
            // the money error.
            if(GameManager.Instance.Money < template.BuildPrice)
            {
                ButtonUtility.DisableButton(_button, "moneyError");
            }
            else if(!CheckTechnologiesUnlocked(template))
            {
                ButtonUtility.DisableButton(_button, "missingRequirement");
            }
            else
            {
                ButtonUtility.EnableButton(_button);
                // Buy is attached only in the enabled case.
                _button.onClick.AddListener(Buy);
            }
            // Applied after the other button states so the game-over handling gets the last word.
            ButtonUtility.HandleGameOver(_button);
        }

        private bool CheckTechnologiesUnlocked(BuildingsTemplate template)
        {
            // If no technologies are required, the loop does nothing and the check passes.
            var requiredTechnologies = TechnologiesTemplate.GetRequiredTechnologies(template);
            foreach(var tech in requiredTechnologies)
            {
                if(!GameManager.Instance.TechnologyUpgrades.IsTechnologyUnlocked(tech.Id))
                {
                    return false;
                }
            }
            return true;
        }

        private void Buy()
        {
            if (SoundManager.Instance)
            {
                SoundManager.Instance.PlayButtonClick();
            }
            // The stored template from the latest Setup is the one bought.
            BuildingManager.BuyBuilding(_template);
            PopupManager.Instance.HidePopup<ShopPopup>();
        }
    }
}
