/*
 * Fills a product view row for a trash burn factory: the base setup, the ingredient view, the
 * recycled-energy value and status text, and the management section. GetManagementSection hands
 * that trash burn section to the base class.
 */
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interactables.Buildings.RecyclingBuildings;
using Alvario.MyPlanetEarth.Upgrades;
using TMPro;
using Alvario.MyPlanetEarth.Configuration.Templates;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class TrashBurnProductViewEntry : ProductViewEntry
    {
        [SerializeField] private TrashBurnManagementSection _trashBurnManagementSection;
        [SerializeField] private TMP_Text _recycledEnergyInfoText;
        
        public void Setup(ProductView productView, TrashBurnFactory trashBurnFactory)
        {
            Setup(trashBurnFactory);
            
            _ingredientView.gameObject.SetActive(true);
            _ingredientView.Setup();
            
            var recycledEnergy = RecyclingBuildingsTemplate.GetUpgradedRecycledEnergy(trashBurnFactory);
            // Zero or negative energy counts as disabled and blanks the value; e.g. 12 gives
            // "12kW/h" and the enabled text.
            if (recycledEnergy > 0)
            {
                _valueDisplay.text = recycledEnergy + "kW/h";
                _recycledEnergyInfoText.text = TranslationManager.Instance.GetTranslation("EnergyRecyclingEnabled");
            }
            else
            {
                _valueDisplay.text = "";
                _recycledEnergyInfoText.text = TranslationManager.Instance.GetTranslation("EnergyRecyclingDisabled");
            }
            
            _trashBurnManagementSection.Setup(productView, trashBurnFactory);
            
            // Applies the pause state once, so the row matches the building as soon as it is set
            // up.
            OnPauseStateChange(Building.PauseStates.ConditionPaused);
        }

        protected override ProductViewManagementSection GetManagementSection()
        {
            return _trashBurnManagementSection;
        }
    }
}
