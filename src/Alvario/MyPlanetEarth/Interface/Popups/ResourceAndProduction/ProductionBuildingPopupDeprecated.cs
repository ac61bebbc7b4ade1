/*
 * Shows the products a production building may make as selectable displayers and passes start and
 * stop requests from the info area to the building. Setup hooks the popup's produce events to the
 * building's SetItem and UnsetItem. LoadContent fills category 0 once the displayer prefab has
 * loaded, then selects the product being made, or else the first one. ItemSelected moves the
 * selection mark and tells the info area whether the chosen product is the one the building is
 * already making. The building field is cast to ProductionBuilding throughout.
 */
using System.Collections.Generic;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interface.Popups.Helper;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Alvario.MyPlanetEarth.Interface.Popups.Helper.ItemDisplayer;
using Alvario.MyPlanetEarth.Interactables.Buildings.ProductionBuildings;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Upgrades;
using Alvario.MyPlanetEarth.Utility;

namespace Alvario.MyPlanetEarth.Interface.Popups.ResourceAndProduction
{
    public class ProductionBuildingPopupDeprecated : ProcessBuildingPopup
    {
        [SerializeField] private List<ProductDisplayer> products = new();
        /// <summary>
        /// The displayer that is marked selected now; it is set to null each time the list is
        /// rebuilt so that ItemSelected does not unmark an entry from the previous list.
        /// </summary>
        private ProducableItemDisplayer selectedItem;

        /// <summary>
        /// Hides the base property with a typed cast, which throws InvalidCastException if the base
        /// info area is not a ProductInfoArea.
        /// </summary>
        public ProductInfoArea InfoArea => (ProductInfoArea) base.InfoArea;

        protected override void Setup(params object[] arguments)
        {
            base.Setup(arguments);
            OnStartProduceItem += ((ProductionBuilding) building).SetItem;
            OnStopProduceItem += ((ProductionBuilding) building).UnsetItem;
        }

        protected override void LoadContent(int categoryIndex)
        {
            base.LoadContent(categoryIndex);
            if (categoryIndex == 0)
            {
                ProductionBuildingsTemplate template = ((ProductionBuilding) building).Template;
                List<int> allowedProducedProducts = template.GetUnlockedProducedProductIds();
                // With a null or empty list nothing is loaded, and the return also skips the info
                // area start and stop subscriptions below.
                if (allowedProducedProducts == null || !allowedProducedProducts.Any()) return;

                // The handler runs only when the prefab load reports done, possibly after
                // LoadContent has returned, and it uses the captured id list.
                ProductDisplayer.LoadResource().OnDone += prefab =>
                {
                    UIUtility.ClearContent(DisplayerArea);
                    selectedItem = null;

                    foreach (int productId in allowedProducedProducts)
                    {
                        ProductDisplayer productDisplayer =
                            Instantiate(prefab.Asset, DisplayerArea).GetComponent<ProductDisplayer>();
                        ProductsTemplate productsTemplate = ProductsTemplate.GetConfig(productId);
                        productDisplayer.Setup(productsTemplate, this);
                        productDisplayer.OnSelected += ItemSelected;
                        products.Add(productDisplayer);

                        // If several displayers report Producing, the last one in id order stays
                        // selected.
                        if (productDisplayer.Producing)
                            selectedItem = productDisplayer;
                    }

                    if (!products.Any()) return;
                    // Example: for ids 3, 7 and 9 with nothing producing, the displayer for 3 is
                    // selected.
                    if (selectedItem == null) selectedItem = products[0];
                    ItemSelected(selectedItem);
                };
            }

            InfoArea.OnStartProduction += StartProductionCall;
            InfoArea.OnStopProduction += StopProductionCall;
        }

        private void ItemSelected(BaseItemDisplayer itemDisplayer)
        {
            if (selectedItem != null) selectedItem.UnmarkSelected();
            selectedItem = (ProducableItemDisplayer) itemDisplayer;
            selectedItem.MarkSelected();

            var building = ((ProductionBuilding) this.building);
            var productTemplate = building.ProductTemplate;
            // The flag is true only when the building has a product template whose Id matches. For
            // example, a building making id 7 with displayer 7 selected gives true, and a building
            // with no product gives false.
            InfoArea.Setup(itemDisplayer,productTemplate != null && itemDisplayer.Template.Id == productTemplate.Id);
        }
    }
}
