/*
 * Item row in a resource-building popup that marks itself as producing when its item is the one
 * the popup's building currently makes. Setup checks once right away, then follows the popup's
 * start and stop production events, and OnDestroy detaches from them. The Popup and Template
 * properties hide the base ones and cast them, so the stored popup and template must be of those
 * types.
 */
using UnityEngine;
using JaldaVex;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables.Buildings.ResourceBuildings;
using Alvario.MyPlanetEarth.Interface.Popups.ResourceAndProduction;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper.ItemDisplayer
{
    public class ResourceDisplayer : ProducableItemDisplayer
    {
        public new ResourceBuildingPopupDeprecated Popup => (ResourceBuildingPopupDeprecated)base.Popup;

        public new ResourceTemplate Template => (ResourceTemplate)base.Template;

        public static AssetLoadOperation<GameObject> LoadResource()
        {
            return ResourceManager.Instance.LoadRessource<GameObject>("Interface/Popups/Helper/ItemDisplayers/ResourceDisplayer.prefab");
        }

        protected virtual void OnDestroy()
        {
            Popup.OnStartProduceItem -= CheckMarkProducing;
            Popup.OnStopProduceItem -= UnmarkProducing;
        }

        public override void Setup(StorableTemplate template, BasePopup popup)
        {
            base.Setup(template, popup);

            CheckMarkProducing(template);

            // Removing before adding means a repeated Setup on the same popup leaves one handler
            // per event, not two.
            Popup.OnStartProduceItem -= CheckMarkProducing;
            Popup.OnStartProduceItem += CheckMarkProducing;
            Popup.OnStopProduceItem -= UnmarkProducing;
            Popup.OnStopProduceItem += UnmarkProducing;
        }

        private void CheckMarkProducing(StorableTemplate template)
        {
            // The event's template argument is ignored. Each start event compares the building's
            // current resource with this row's own item, so every row re-evaluates itself.
            if (((ResourceBuilding)Popup.Building).ResourceTemplate == Template)
            {
                MarkProducing();
            }
            else
            {
                UnmarkProducing();
            }
        }
    }
}
