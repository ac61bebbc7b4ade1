/*
 * Shows the resources a resource building may produce as selectable displayers and lets plant
 * farms and, during reforestation, lumberjacks open a buy popup for fields or forest patches.
 * Setup links the popup's produce events to the building's SetItem and UnsetItem and decides
 * whether the place-fields button is visible and what it does. LoadContent fills category 0 after
 * the displayer prefab loads asynchronously, then selects the resource being produced or else the
 * first one. ItemSelected moves the selection mark, updates the info area and plays a click sound.
 * The building field is cast to ResourceBuilding throughout.
 */
using System.Collections.Generic;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interactables.Buildings.ResourceBuildings;
using Alvario.MyPlanetEarth.Interface.Popups.Helper;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Alvario.MyPlanetEarth.Interface.Effects;
using Alvario.MyPlanetEarth.Interface.Popups.Helper.ItemDisplayer;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Utility;

namespace Alvario.MyPlanetEarth.Interface.Popups.ResourceAndProduction
{
    public class ResourceBuildingPopupDeprecated : ProcessBuildingPopup
    {
        [SerializeField] private List<ResourceDisplayer> resources = new();
        [Header("ResourceBuildingPopup References")]
        [SerializeField] private Button placeFieldsButton;

        public ResourceInfoArea InfoArea => (ResourceInfoArea) base.InfoArea;
        /// <summary>
        /// The displayer marked selected now; it is cleared to null before each rebuild so that
        /// ItemSelected does not unmark an entry from the old list.
        /// </summary>
        private ProducableItemDisplayer selectedItem;
    
        protected override void Setup(params object[] arguments)
        {
            base.Setup(arguments);
            OnStartProduceItem += ((ResourceBuilding) building).SetItem;
            OnStopProduceItem += ((ResourceBuilding) building).UnsetItem;
            // The button starts hidden and is shown again only by the two switch cases below; any
            // other building type keeps it hidden.
            placeFieldsButton.gameObject.SetActive(false);

            switch (building)
            {
                case Plantfarm plantFarm:
                    placeFieldsButton.gameObject.SetActive(true);
                    // The lambda captures this farm, so the click acts on the building this popup
                    // was set up with.
                    placeFieldsButton.onClick.AddListener(() => BuyFarm(plantFarm));
                    break;
                // The guard means a Lumberjack outside an active reforestation scenario matches no
                // case and keeps the button hidden.
                case Lumberjack _ when GameManager.Instance.CurrentScenario.ReforestationActive:
                    placeFieldsButton.gameObject.SetActive(true);
                    placeFieldsButton.onClick.AddListener(BuyForestPatch);
                    break;
            }
        }

        private void BuyFarm(Plantfarm farm)
        {
            // The limit is 12 fields. With 12 or more, a fading message appears over the button
            // and no buy popup opens; with 11, the popup opens.
            if (farm.Fields.Count >= 12)
            {
                TextEffects.SpawnFadeOutText(
                    placeFieldsButton.GetComponent<RectTransform>(),
                    "MaximumFieldsError");
                return;
            }

            // Opens a field BuyPopup with the farm passed as its argument.
            PopupManager.Instance.ShowPopup<BuyPopup>(BuyPopupType.FIELD, farm);
        }

        private void BuyForestPatch()
        {
            // Unlike the field case, no building and no limit check are passed; the popup only
            // gets its type.
            PopupManager.Instance.ShowPopup<BuyPopup>(BuyPopupType.FOREST_PATCH);
        }

        protected override void LoadContent(int categoryIndex)
        {
            base.LoadContent(categoryIndex);

            if (categoryIndex == 0)
            {
                List<int> allowedProducedResources = ((ResourceBuilding) building).Template.GetUnlockedResourceIds();
                // A null or empty id list returns before anything loads, which also skips the info
                // area subscriptions below.
                if (allowedProducedResources == null || !allowedProducedResources.Any()) return;

                // The handler runs when the prefab finishes loading and rebuilds the list from
                // scratch with the captured ids.
                ResourceDisplayer.LoadResource().OnDone += prefab =>
                {
                    UIUtility.ClearContent(DisplayerArea);
                    selectedItem = null;
                
                    foreach (int resourceId in allowedProducedResources)
                    {
                        ResourceDisplayer resourceDisplayer =
                            Instantiate(prefab.Asset, DisplayerArea).GetComponent<ResourceDisplayer>();
                        ResourceTemplate resourceTemplate = ResourceTemplate.GetConfig(resourceId);
                        resourceDisplayer.Setup(resourceTemplate, this);
                        resourceDisplayer.OnSelected += ItemSelected;
                        resources.Add(resourceDisplayer);
                        // If several displayers are producing, the last one in id order wins.
                        if (resourceDisplayer.Producing)
                            selectedItem = resourceDisplayer;
                    }

                    // Example: for ids 2 and 4 with neither producing, the displayer for 2 is
                    // selected.
                    if (selectedItem == null) selectedItem = resources[0];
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
            var building = (ResourceBuilding) this.building;
            var resourceTemplate = building.ResourceTemplate;
            // The flag is true only when the building's current resource template matches the
            // selected displayer's Id, and false when the building has no resource.
            InfoArea.Setup(itemDisplayer, resourceTemplate != null && itemDisplayer.Template.Id == resourceTemplate.Id);
            // The Unity object check skips the sound when no SoundManager exists. Selection during
            // list loading also plays the click.
            if (SoundManager.Instance)
                SoundManager.Instance.PlayButtonClick();
        }
    }
}
