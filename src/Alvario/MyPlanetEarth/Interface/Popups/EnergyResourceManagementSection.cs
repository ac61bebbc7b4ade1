/*
 * Drives the start/stop button and countdown for a fuel-consuming energy building. Setup stores
 * the view and building and subscribes to the building process's OnTick and OnFinish events.
 * UnregisterEvents removes those handlers from the same stored building's process. Each refresh
 * derives a ProductionState from the process and from the building's pause and resource checks,
 * and the button and timer text both switch on that state. A click toggles the user pause, then
 * asks the owning ProductView to refresh all its entries and plays a UI sound.
 */
using System;
using Alvario.MyPlanetEarth.Interactables.Buildings.EnergyBuildings;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.SoundEnums;
using Alvario.MyPlanetEarth.Utility;
using UnityEngine;
using static Alvario.MyPlanetEarth.Interactables.Buildings.EnergyBuildings.ProductEnergyBuilding;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class EnergyResourceManagementSection : ProductViewManagementSection
    {
        private ProductEnergyBuilding _building;

        public virtual void Setup(ProductView productView, ProductEnergyBuilding building)
        {
            // If either argument is null, the section stores nothing and subscribes to nothing.
            if (productView == null || building == null)
            {
                return;
            }

            _productView = productView;
            _building = building;

            ProductEnergyBuildingProcess process = building.ProductEnergyBuildingProcess;

            process.OnTick += UpdateTimerText;
            process.OnFinish += UpdateUI;

            // Paints the timer and button once immediately, so the section is correct before the
            // first tick arrives.
            UpdateTimerText(process.CurrentValue);
            UpdateUI();
        }

        /// <summary>
        /// Does nothing if Setup never stored a building. Otherwise it unsubscribes from that
        /// building's process.
        /// </summary>
        public override void UnregisterEvents()
        {
            if (_building == null)
            {
                return;
            }

            ProductEnergyBuildingProcess process = _building.ProductEnergyBuildingProcess;

            process.OnTick -= UpdateTimerText;
            process.OnFinish -= UpdateUI;
        }

        /// <summary>
        /// The process parameter only lets this method match the OnFinish event and is not read.
        /// </summary>
        public override void UpdateUI(Manager.Process process = null)
        {
            UpdateTimerText();
            UpdateButton();
        }

        /// <summary>
        /// Only PRODUCING and IDLE toggle the pause. MISSING_INGREDIENTS does nothing, and
        /// UpdateButton disables the button in that state anyway.
        /// </summary>
        private void OnClick()
        {
            switch (GetProductionState())
            {
                case ProductionState.PRODUCING:
                    _building.PausedByUser();
                    break;

                case ProductionState.IDLE:
                    _building.UnpausedByUser();
                    break;

                default:
                    break;
            }

            // Refreshes every entry of the owning view, not just this section, so the new pause
            // state shows across the whole popup.
            _productView.UpdateUI();
            SoundManager.Instance.PlaySound(SoundNames.ButtonBuildingUIEnter, SoundBus.UI, PitchStates.Cents);
        }

        private void UpdateButton()
        {
            ProductionState productionState = GetProductionState();

            // GetProductionState never returns AWAITING_INGREDIENTS, so that case and the default
            // leave the text and colour unchanged.
            switch (productionState)
            {
                case ProductionState.PRODUCING:
                    _productionButtonText.text = TranslationManager.Instance.GetTranslation("Stop");
                    _productionButton.image.color = _cancelColor;
                    break;

                case ProductionState.MISSING_INGREDIENTS:
                    _productionButtonText.text = TranslationManager.Instance.GetTranslation("Start");
                    _productionButton.DisableButton("MissingIngredient");
                    _productionButton.image.color = _idleColor;
                    break;

                case ProductionState.IDLE:
                    _productionButtonText.text = TranslationManager.Instance.GetTranslation("Start");
                    _productionButton.image.color = _idleColor;
                    break;

                case ProductionState.AWAITING_INGREDIENTS:
                    break;

                default:
                    break;
            }

            // Removing before adding keeps exactly one OnClick listener, however many times the
            // button is refreshed.
            if (productionState != ProductionState.MISSING_INGREDIENTS)
            {
                _productionButton.EnableButton();
                _productionButton.onClick.RemoveListener(OnClick);
                _productionButton.onClick.AddListener(OnClick);
            } else
            {
                _productionButton.DisableButton("MissingIngredient");
            }
        }

        /// <summary>
        /// The time parameter only matches the OnTick signature; the countdown is read directly
        /// from the process's CurrentValue.
        /// </summary>
        private void UpdateTimerText(float time = 0)
        {
            ProductionState productionState = GetProductionState();

            switch (productionState)
            {
                case ProductionState.PRODUCING:
                case ProductionState.IDLE:
                    // Negative remaining time is clamped to zero. For example, 125.4 seconds gives
                    // Minutes 2 and Seconds 5, shown as "2:05".
                    TimeSpan timeSpan = TimeSpan.FromSeconds(Mathf.Max(_building.ProductEnergyBuildingProcess.CurrentValue, 0));
                    _productionTimer.text = $"{string.Format($"{timeSpan.Minutes}:{string.Format("{0:00}", timeSpan.Seconds)}", "{0:00}")}";

                    break;

                case ProductionState.MISSING_INGREDIENTS:
                case ProductionState.AWAITING_INGREDIENTS:
                    _productionTimer.text = "0:00";
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Producing and not user-paused gives PRODUCING. Not producing and missing resources gives
        /// MISSING_INGREDIENTS. Every other case, including producing while user-paused, gives
        /// IDLE.
        /// </summary>
        private ProductionState GetProductionState()
        {
            if (_building.ProductEnergyBuildingProcess.IsProducing() && !_building.IsUserPaused())
            {
                return ProductionState.PRODUCING;
            }
            else if (!_building.ProductEnergyBuildingProcess.IsProducing() && !_building.CheckRequiredResources())
            {
                return ProductionState.MISSING_INGREDIENTS;
            }
            return ProductionState.IDLE;
        }
    }
}
