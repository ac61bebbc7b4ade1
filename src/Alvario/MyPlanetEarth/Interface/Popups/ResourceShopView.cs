/*
 * Fills a shop panel that offers one buyable item for a given building. A plant farm offers a
 * field, and a lumberjack offers a forest patch only when the current scenario has reforestation
 * active; any other building hides the panel. Setup picks the branch and fills the icon,
 * translated name, header, count and price text. It then wires the buy button through the matching
 * SetupButton overload, which either disables the button with an error key or attaches a listener
 * that opens the BuyPopup. Game-over handling is applied to the button last, on every path,
 * including the hidden one.
 */
using TMPro;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interactables.Buildings.ProductionBuildings;
using Alvario.MyPlanetEarth.Interactables.Buildings.ResourceBuildings;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class ResourceShopView : MonoBehaviour
    {
        [SerializeField] private Image _productIcon;
        [SerializeField] private TMP_Text _productName;
        [SerializeField] private TMP_Text _headerText;
        [SerializeField] private TMP_Text _resourceCountText;
        [SerializeField] private Button _buyButton;
        [SerializeField] private TMP_Text _buyButtonText;

        public void Setup(Interactables.Building building)
        {
            // Plant farms are tested first and take this branch whatever the scenario says, so a
            // lumberjack without ReforestationActive falls through to the hide branch.
            if (building is Plantfarm plantfarm)
            {
                var template = plantfarm.FieldTemplate;
                
                IconLoader.LoadBuildingIcon(template, _productIcon);
                _productName.text = TranslationManager.Instance.GetTranslation(template.Name);
                _headerText.text = GetHeaderText(_productName.text);
                _resourceCountText.text = 4.ToString();
                // The price is followed by a TextMeshPro inline sprite tag that points at the
                // first sprite of the text's sprite asset.
                _buyButtonText.text = template.BuildPrice + " <sprite index=0>";

                SetupButton(plantfarm);
            }
            else if (building is Lumberjack lumberjack && GameManager.Instance.CurrentScenario.ReforestationActive)
            {
                var template = ForestPatch.Template;

                IconLoader.LoadBuildingIcon(template, _productIcon);
                _productName.text = TranslationManager.Instance.GetTranslation(template.Name);
                _headerText.text = GetHeaderText(_productName.text);
                // Unlike the field branch, the count here is the current forest game value.
                _resourceCountText.text = GameManager.Instance.GameValues.Forest.GetValue().ToString();
                _buyButtonText.text = template.BuildPrice + " <sprite index=0>";

                SetupButton(lumberjack);
            }
            else
            {
                // Hiding the panel does not end Setup; the button still reaches HandleGameOver
                // below.
                gameObject.SetActive(false);
            }
            
            ButtonUtility.HandleGameOver(_buyButton);
        }

        private string GetHeaderText(string productName)
        {
            return TranslationManager.Instance.GetTranslation("ResourceShopHeader", productName);
        }

        /// <summary>
        /// Money is checked before field placement, so when both fail the money error is the one
        /// shown. A disabled button returns early and gets no click listener.
        /// </summary>
        private void SetupButton(Plantfarm plantfarm)
        {
            if(GameManager.Instance.Money < plantfarm.FieldTemplate.BuildPrice)
            {
                _buyButton.DisableButton("moneyError");
                return;
            }

            if (!plantfarm.CheckFieldsPlaceable())
            {
                _buyButton.DisableButton("MaximumFieldsError");
                return;
            }

            _buyButton.onClick.AddListener(() => BuyFarm(plantfarm));
        }
        private void SetupButton(Lumberjack lumberjack)
        {
            // Forest patches are checked only against the money needed for the shared template's
            // build price; there is no placement check.
            if(GameManager.Instance.Money < ForestPatch.Template.BuildPrice)
            {
                _buyButton.DisableButton("moneyError");
                return;
            }

            _buyButton.onClick.AddListener(BuyForestPatch);
        }

        private void BuyForestPatch()
        {
            PopupManager.Instance.ShowPopup<BuyPopup>(BuyPopupType.FOREST_PATCH);
        }

        private void BuyFarm(Plantfarm plantfarm)
        {
            PopupManager.Instance.ShowPopup<BuyPopup>(BuyPopupType.FIELD, plantfarm);
        }
    }
}
