/*
 * Shows one energy building's output row in a product popup, with one layout for resource-fuelled
 * buildings and another for automatic solar or wind buildings. The public Setup downcasts the
 * building and routes it to one of two protected overloads. Each overload first calls the base
 * Setup(Building) to hook pause and storage events, then fills the ingredient view and the
 * produced-energy text, and finally forces a refresh. Only the fuelled layout wires the energy
 * management section. GetManagementSection returns that section only for a ProductEnergyBuilding,
 * so the base refresh and teardown skip it for automatic buildings.
 */
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interactables.Buildings.EnergyBuildings;
using UnityEngine;
using ResourceTemplate = Alvario.MyPlanetEarth.Configuration.Templates.ResourceTemplate;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class EnergyProductViewEntry : ProductViewEntry
    {
        [SerializeField] protected EnergyResourceManagementSection _energyResourceManagementSection;
        [SerializeField] protected TMPro.TMP_Text _automaticEnergyDescription;

        public void Setup(ProductView productView, EnergyBuilding energyBuilding)
        {
            // The `as` cast plus null check lets a building that is not a ProductEnergyBuilding
            // fall through to the automatic branch; a building of neither kind gets no Setup call
            // at all.
            ProductEnergyBuilding productEnergyBuilding = energyBuilding as ProductEnergyBuilding;
            if (productEnergyBuilding != null)
            {
                // The fuel item is resolved from the id in the building template's RequiredItem.
                ResourceTemplate item = ResourceTemplate.GetConfig(energyBuilding.Template.RequiredItem);

                Setup(productView, item, productEnergyBuilding);
            }
            else if (energyBuilding is AutomaticEnergyBuilding automaticEnergyBuilding)
            {
                Setup(productView, automaticEnergyBuilding);
            }
        }

        /// <summary>
        /// NuclearEnergyProductViewEntry calls this overload directly, passing an AtomPowerPlant.
        /// </summary>
        protected virtual void Setup(ProductView productView, ResourceTemplate item, ProductEnergyBuilding energyBuilding)
        {
            Setup(energyBuilding);

            // The solar/wind description is only for automatic buildings, so the fuelled layout
            // hides it and shows the single fuel entry instead.
            _automaticEnergyDescription.gameObject.SetActive(false);
            _ingredientView.gameObject.SetActive(true);
            _ingredientView.Setup(item);
            // Appends "kW/h" to the upgraded output, so a value of 120 is shown as "120kW/h".
            _valueDisplay.text = EnergyBuildingsTemplate.GetUpgradedProducedEnergy(energyBuilding) + "kW/h";
            _energyResourceManagementSection.Setup(productView, energyBuilding);

            // OnPauseStateChange ignores its argument; this call only runs UpdateUI once all
            // fields are filled.
            OnPauseStateChange(Building.PauseStates.ConditionPaused);
        }

        protected void Setup(ProductView productView, AutomaticEnergyBuilding energyBuilding)
        {
            Setup(energyBuilding);

            SetupAutomaticEnergyDescription(energyBuilding);
            _ingredientView.gameObject.SetActive(true);
            // The parameterless IngredientView.Setup only sizes the panel to 90 units and adds no
            // entry rows.
            _ingredientView.Setup();
            _valueDisplay.text = EnergyBuildingsTemplate.GetUpgradedProducedEnergy(energyBuilding) + "kW/h";

            OnPauseStateChange(Building.PauseStates.ConditionPaused);
        }

        private void SetupAutomaticEnergyDescription(AutomaticEnergyBuilding energyBuilding)
        {
            _automaticEnergyDescription.gameObject.SetActive(true);
            // Automatic buildings other than solar or wind still show the description object, with
            // whatever text it already holds.
            if (energyBuilding is SolarPowerPlant)
            {
                _automaticEnergyDescription.text = TranslationManager.Instance.GetTranslation("AutomaticEnergyDescriptionSolar");
            }
            else if (energyBuilding is WindPowerPlant)
            {
                _automaticEnergyDescription.text = TranslationManager.Instance.GetTranslation("AutomaticEnergyDescriptionWind");
            }
        }

        /// <summary>
        /// Returning null makes the base UpdateUI and OnDestroy skip the management section when
        /// the building is automatic.
        /// </summary>
        protected override ProductViewManagementSection GetManagementSection()
        {
            if (_building is not ProductEnergyBuilding)
            {
                return null;
            }
            return _energyResourceManagementSection;
        }
    }
}
