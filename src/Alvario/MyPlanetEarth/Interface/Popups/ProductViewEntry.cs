/*
 * Base row for one product in a building popup: icon, name, value text, ingredient list, a
 * pause-state section and a management section, with at most one of the two sections shown.
 * Setup(Building) stores the building and subscribes to its pause-state event and to global
 * storage events, each of which just reruns UpdateUI. OnDestroy removes those subscriptions and
 * tells the sections and the ingredient view to drop theirs. Subclasses call Setup(Building)
 * first, then fill their own layout, and may override GetManagementSection to choose or suppress a
 * section.
 */
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class ProductViewEntry : MonoBehaviour
    {
        [SerializeField] private Image _productIcon;
        [SerializeField] protected TMP_Text _productName;
        [SerializeField] protected TMP_Text _valueDisplay;
        [SerializeField] protected ProductViewPauseStateSection _productViewPauseStateSection;
        [SerializeField] private ProductViewManagementSection _productViewManagementSection;
        [SerializeField] protected IngredientView _ingredientView;

        protected Building _building;

        public void Setup(ProductView productView, StorableTemplate item, IProductBuilding productBuilding)
        {
            // Must run first, because UpdateUI at the end of this method reads _building.
            Setup(productBuilding as Building);

            IconLoader.LoadItemIcon(item, _productIcon);
            _productName.text = TranslationManager.Instance.GetTranslation(item.Name);
            _valueDisplay.text = GetSellPriceText(item);

            // Only ProductsTemplate items have ingredients; for any other item the ingredient list
            // is hidden.
            _ingredientView.gameObject.SetActive(item is ProductsTemplate);
            if (item is ProductsTemplate productsTemplate)
            {
                _ingredientView.Setup(productsTemplate);
            }

            // Here the serialized section is set up directly; for energy buildings the section is
            // chosen through GetManagementSection instead.
            _productViewManagementSection.Setup(productView, item, productBuilding);

            OnPauseStateChange();
        }

        protected void Setup(Building building)
        {
            _building = building;
            _productViewPauseStateSection.Setup(_building);

            _building.OnPauseStateChanged += OnPauseStateChange;

            GlobalStorage.Instance.OnItemAdded += OnStorageChange;
            GlobalStorage.Instance.OnItemRemoved += OnStorageChange;
        }

        private void OnStorageChange(StorableTemplate template = null, int amount = 0)
        {
            UpdateUI();
        }

        /// <summary>
        /// The argument only matches the pause event signature; any pause change triggers a full
        /// refresh.
        /// </summary>
        protected void OnPauseStateChange(Building.PauseStates pauseStates = Building.PauseStates.ConditionPaused)
        {
            UpdateUI();
        }

        /// <summary>
        /// Unity calls this when the row is destroyed. It reverses every subscription made in
        /// Setup(Building) and in the child views.
        /// </summary>
        private void OnDestroy()
        {
            ProductViewManagementSection productViewManagementSection = GetManagementSection();
            if (productViewManagementSection != null)
            {
                productViewManagementSection.UnregisterEvents();
            }
            _productViewPauseStateSection.UnregisterEvents();
            _ingredientView.UnregisterEvents();

            _building.OnPauseStateChanged -= OnPauseStateChange;

            GlobalStorage.Instance.OnItemAdded -= OnStorageChange;
            GlobalStorage.Instance.OnItemRemoved -= OnStorageChange;
        }

        public void UpdateUI()
        {
            // If the building has a pause condition, the pause section is shown and the management
            // section hidden; otherwise the reverse.
            bool hasPauseCondition = _productViewPauseStateSection.HasPauseCondition(_building);
            _productViewPauseStateSection.gameObject.SetActive(hasPauseCondition);

            ProductViewManagementSection managementSection = GetManagementSection();

            if (managementSection != null)
            {
                managementSection.gameObject.SetActive(!hasPauseCondition);
            }
            // activeSelf is checked after the toggle, so a section hidden by the line above is not
            // refreshed.
            if (managementSection != null && managementSection.gameObject.activeSelf)
            {
                managementSection.UpdateUI();
            }
            if (_productViewPauseStateSection.gameObject.activeSelf)
            {
                _productViewPauseStateSection.UpdateUI(Building.PauseStates.ConditionPaused);
            }
        }

        private string GetSellPriceText(StorableTemplate item)
        {
            return item.GetSellPrice() + " <sprite index=0>";
        }

        /// <summary>
        /// EnergyProductViewEntry overrides this and returns null for automatic buildings, which
        /// have nothing to manage.
        /// </summary>
        protected virtual ProductViewManagementSection GetManagementSection()
        {
            return _productViewManagementSection;
        }
    }
}
