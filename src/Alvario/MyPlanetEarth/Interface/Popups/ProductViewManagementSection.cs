/*
 * Drives one production control inside a product view: a button that starts or cancels production
 * of one stored item, plus a text showing the remaining time. Setup binds the view, item and
 * building and subscribes to the building's production process. Each tick then redraws the timer,
 * and each finish redraws both timer and button. Every display and click decision goes through
 * GetProductionState, which compares this item with the building's current item, ingredients and
 * storage. UnregisterEvents removes those handlers from the same process, and it does nothing
 * unless Setup stored a building.
 */
using System;
using TMPro;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.SoundEnums;
using Alvario.MyPlanetEarth.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class ProductViewManagementSection : MonoBehaviour
    {
        [SerializeField] protected Button _productionButton;
        [SerializeField] protected TMP_Text _productionButtonText;
        [SerializeField] protected TMP_Text _productionTimer;
        [SerializeField] protected Color _idleColor;
        [SerializeField] protected Color _cancelColor;
        
        private StorableTemplate _item;
        private IProductBuilding _productBuilding;
        protected ProductView _productView;

        protected enum ProductionState
        {
            PRODUCING,
            MISSING_INGREDIENTS,
            AWAITING_INGREDIENTS,
            IDLE
        }

        public void Setup(ProductView productView, StorableTemplate item, IProductBuilding productBuilding)
        {
            // Any null argument returns before anything is stored or subscribed, so the section
            // stays unbound.
            if (productView == null || item == null || productBuilding == null)
            {
                return;
            }

            _productView = productView;
            _item = item;
            _productBuilding = productBuilding;
            
            var process = _productBuilding.GetProductProcess();
            process.OnTick += UpdateTimerText;
            process.OnFinish += UpdateUI;
            
            // Draws the control once right away, so it is correct before the first tick or finish
            // event arrives.
            UpdateTimerText(process.CurrentValue);
            UpdateUI();
        }
        

        public virtual void UnregisterEvents()
        {
            if (_productBuilding == null)
            {
                return;
            }
            
            var process = _productBuilding.GetProductProcess();
            process.OnTick -= UpdateTimerText;
            process.OnFinish -= UpdateUI;
        }

        /// <summary>
        /// The optional process parameter lets this method serve as the OnFinish handler. It is not
        /// read, and the timer is redrawn from the building's current state.
        /// </summary>
        public virtual void UpdateUI(Process process = null)
        {
            UpdateTimerText(0f);
            UpdateButton();
        }

        /// <summary>
        /// When producing or awaiting, a click cancels by clearing the building's item. When idle,
        /// it starts this item. With missing ingredients nothing changes, but the view refresh and
        /// the sound still run.
        /// </summary>
        private void OnClick()
        {
            switch (GetProductionState())
            {
                case ProductionState.PRODUCING:
                case ProductionState.AWAITING_INGREDIENTS:
                    _productBuilding.UnsetItem();
                    break;
                case ProductionState.IDLE:
                    _productBuilding.SetItem(_item);
                    break;
                default:
                    break;
            }
            
            // Refreshes the owning product view after the building's item may have changed.
            _productView.UpdateUI();
            
            SoundManager.Instance.PlaySound(SoundNames.ButtonBuildingUIEnter, SoundBus.UI);
        }

        private void UpdateButton()
        {
            var productionState = GetProductionState();
            switch (productionState)
            {
                case ProductionState.PRODUCING:
                case ProductionState.AWAITING_INGREDIENTS:
                    _productionButtonText.text = TranslationManager.Instance.GetTranslation("Cancel");
                    _productionButton.image.color = _cancelColor;
                    break;
                case ProductionState.MISSING_INGREDIENTS:
                    _productionButtonText.text = TranslationManager.Instance.GetTranslation("Produce");
                    _productionButton.DisableButton("MissingIngredient");
                    _productionButton.image.color = _idleColor;
                    break;
                case ProductionState.IDLE:
                    _productionButtonText.text = TranslationManager.Instance.GetTranslation("Produce");
                    _productionButton.image.color = _idleColor;
                    break;
                default:
                    break;
            }

            // Every state except missing ingredients re-enables the button and hooks OnClick.
            if (productionState != ProductionState.MISSING_INGREDIENTS)
            {
                _productionButton.EnableButton();
                _productionButton.onClick.AddListener(OnClick);
            }
            else
            {
                _productionButton.DisableButton("MissingIngredient");
            }
        }

        private void UpdateTimerText(float time = 0f)
        {
            var productionState = GetProductionState();
            switch (productionState)
            {
                case ProductionState.PRODUCING:
                    // Remaining seconds are clamped at zero. For example, 125.4 gives 2 minutes 5
                    // seconds and shows "2:05", and a negative value shows "0:00".
                    var timeSpan = TimeSpan.FromSeconds(Mathf.Max(_productBuilding.GetProductProcess().CurrentValue, 0f));
                    _productionTimer.text =
                        $"{string.Format("{0:00}", timeSpan.Minutes.ToString() + ":" + string.Format("{0:00}", timeSpan.Seconds))}";
                    break;
                case ProductionState.MISSING_INGREDIENTS:
                case ProductionState.IDLE:
                    _productionTimer.text = "";
                    break;
                case ProductionState.AWAITING_INGREDIENTS:
                    _productionTimer.text = "...";
                    break;

            }
        }

        /// <summary>
        /// The order of the checks decides the state. Producing this item comes first. Next,
        /// missing ingredients give awaiting if this is the current item and missing otherwise.
        /// Then full storage on the current item also counts as awaiting, and anything else is
        /// idle. For example, ingredients present, storage full and the item not current gives
        /// IDLE.
        /// </summary>
        private ProductionState GetProductionState()
        {
            if (_productBuilding.IsProducing() && IsCurrentItem())
            {
                return ProductionState.PRODUCING;
            }

            if (!_productBuilding.CheckRequiredIngredients(_item) && IsCurrentItem())
            {
                return ProductionState.AWAITING_INGREDIENTS;
            }

            if (!_productBuilding.CheckRequiredIngredients(_item))
            {
                return ProductionState.MISSING_INGREDIENTS;
            }

            if (!_productBuilding.HasStorageSpace() && IsCurrentItem())
            {
                return ProductionState.AWAITING_INGREDIENTS;
            }

            return ProductionState.IDLE;
        }

        private bool IsCurrentItem()
        {
            // Compares items by Id, and a building with no current item never matches.
            return _productBuilding.GetCurrentItem() != null && _productBuilding.GetCurrentItem().Id == _item.Id;
        }
    }
}
