/*
 * Specialises the producible item displayer for production building popups by marking the entry as
 * producing when the popup's building currently produces this template. Setup sets the mark once
 * and subscribes to the popup's start and stop production events so the mark follows later
 * changes. OnDestroy drops those subscriptions.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using JaldaVex;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables.Buildings;
using Alvario.MyPlanetEarth.Interactables.Buildings.ProductionBuildings;
using Alvario.MyPlanetEarth.Interface.Popups.ResourceAndProduction;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper.ItemDisplayer
{
    public class ProductDisplayer : ProducableItemDisplayer
    {
        /// <summary>
        /// Hard casts: an InvalidCastException is thrown if the base popup or template is of
        /// another type.
        /// </summary>
        public new ProductionBuildingPopupDeprecated Popup => (ProductionBuildingPopupDeprecated)base.Popup;

        public new ProductsTemplate Template => (ProductsTemplate)base.Template;

        /// <summary>
        /// Loads the displayer prefab asynchronously through the resource manager, so callers wait
        /// on the returned operation.
        /// </summary>
        public static AssetLoadOperation<GameObject> LoadResource()
        {
            return ResourceManager.Instance.LoadRessource<GameObject>("Interface/Popups/Helper/ItemDisplayers/ProductDisplayer.prefab");
        }

        protected virtual void OnDestroy()
        {
            Popup.OnStartProduceItem -= CheckMarkProducing;
            Popup.OnStopProduceItem -= UnmarkProducing;
        }

        public override void Setup(StorableTemplate template, BasePopup popup) {

            base.Setup(template, popup);

            // The building's current product is compared with this entry's template using ==.
            if (((ProductionBuilding)Popup.Building).ProductTemplate == Template) {
                MarkProducing();
            } else {
                UnmarkProducing();
            }
            
            // Removing before adding keeps one handler per event even when Setup runs again on the
            // same displayer.
            Popup.OnStartProduceItem -= CheckMarkProducing;
            Popup.OnStartProduceItem += CheckMarkProducing;
            Popup.OnStopProduceItem -= UnmarkProducing;
            Popup.OnStopProduceItem += UnmarkProducing;
        }
        
        /// <summary>
        /// The passed template is not used. The state is read from the building again, so a start
        /// event for another product clears this mark.
        /// </summary>
        private void CheckMarkProducing(StorableTemplate template) {
            if (((ProductionBuilding)Popup.Building).ProductTemplate == Template) {
                MarkProducing();
            } else {
                UnmarkProducing();
            }
        }
    }
}
