/*
 * Fills the info area of an energy building that consumes a product. It shows a translated
 * description keyed by the template name plus "_description", and the icon of the item the
 * building needs.
 */
using UnityEngine;
using UnityEngine.UI;
using Alvario.MyPlanetEarth.Interactables.Buildings.EnergyBuildings;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper.InfoArea
{
    public class ProductEnergyBuildingBaseInfoArea : BaseInfoArea
    {
        [Header("ProductEnergyBuildingBaseInfoArea References")]
        [SerializeField]
        private Image requiredItemIcon;

        public void Setup(ProductEnergyBuilding building)
        {
            DescriptionText.text = TranslationManager.Instance.GetTranslation(building.Template.Name + "_description");

            // With no resource template, the required-item icon keeps whatever sprite it already
            // had.
            if (building.ResourceTemplate != null)
            {
                IconLoader.LoadItemIcon(building.ResourceTemplate, requiredItemIcon);
            }
        }
    }
}
