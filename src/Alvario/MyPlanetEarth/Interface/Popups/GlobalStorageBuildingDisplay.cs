/*
 * For a storable item, shows the icon of the building type that produces it and how many of those
 * buildings are producing that item right now. Resources and products each look up their own
 * producing building template. Any other kind of item, or an item with no producing building,
 * hides the display. The count is computed once, in Setup.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    using Configuration.Templates;
    using Interactables;
    using Manager;

    public class GlobalStorageBuildingDisplay : MonoBehaviour
    {
        [SerializeField] private Image _buildingIcon;
        [SerializeField] private TMP_Text _countText;

        /// <summary>
        /// Kept so that buildings' current items can be matched against its id when the count is
        /// computed.
        /// </summary>
        private StorableTemplate _item;

        public void Setup(StorableTemplate item)
        {
            _item = item;
            var buildingTemplate = GetBuildingTemplate(item);
            // With no producing building there is nothing to show, so the object is hidden and the
            // icon and count are skipped.
            if (buildingTemplate == null)
            {
                gameObject.SetActive(false);
                return;
            }
            IconLoader.LoadBuildingIcon(buildingTemplate, _buildingIcon);
            UpdateItemCountText(buildingTemplate);
        }

        private BuildingsTemplate GetBuildingTemplate(StorableTemplate item)
        {
            // The case is chosen by the item's runtime type; an item that matches neither kind
            // falls through to null.
            switch (item)
            {
                case ResourceTemplate resourceTemplate:
                    return RessourceBuildingTemplate.GetProducingBuilding(resourceTemplate);
                case ProductsTemplate productTemplate:
                    return ProductionBuildingsTemplate.GetProducingBuilding(productTemplate);
            }
            return null;
        }

        private int GetProducedItemCount(List<IProductBuilding> productBuildings, StorableTemplate item)
        {
            var count = 0;
            foreach (var productBuilding in productBuildings)
            {
                var currentItem = productBuilding.GetCurrentItem();
                // A building counts only if it is producing now and its current item has the same
                // id. For example, two buildings making this item, one making another item and one
                // idle give a count of 2.
                if (productBuilding.IsProducing() && currentItem != null && currentItem.Id == item.Id)
                {
                    count++;
                }
            }
            return count;
        }

        private void UpdateItemCountText(BuildingsTemplate template)
        {
            // Buildings are fetched by template id, so only buildings of this exact producing type
            // take part in the count.
            var productBuildings = BuildingManager.Instance.GetBuildings(template.Id)
                .ConvertAll(x => x as IProductBuilding);
            var count = GetProducedItemCount(productBuildings, _item);
            _countText.text = "x " + count.ToString();
            // A count of zero is drawn in the deactivated colour, and any other count in the
            // activated colour.
            _countText.color = count != 0 ? Colors.GetActivatedColor() : Colors.GetDeactivatedColor();
        }
    }
}
