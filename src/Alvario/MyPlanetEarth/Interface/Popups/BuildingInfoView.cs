/*
 * Gathers a building's resource effects, impact diagrams, info block, SDG icons and translated
 * description into one view. Setup stores the building and UpdateUI redraws every child view from
 * it, so UpdateUI must run only after Setup has received a non-null building.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interface.Popups.Helper;
using Alvario.MyPlanetEarth.Interface.Popups.Helper.Upgrades;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Utility;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class BuildingInfoView : MonoBehaviour
    {
        [SerializeField] private ResourceImpactDisplay _resourceImpactDisplay;
        [SerializeField] private BNEImpactDisplay _bneImpactDisplay;
        [SerializeField] private BuildingInfo _buildingInfo;
        [SerializeField] private TMP_Text _buildingDescription;
        [SerializeField] private SDGSection _sdgSection;
        private Building _building;

        public void Setup(Building building)
        {
            // On null, the previously stored building and its display stay as they were.
            if (building == null)
            {
                return;
            }
            _building = building;
            UpdateUI();
        }

        public void UpdateUI(UpgradesTemplate upgrade = null)
        {
            _resourceImpactDisplay.Setup(_building);
            _bneImpactDisplay.Setup(_building);
            _buildingInfo.Setup(_building, BuildingInfoType.STANDARD);
            _sdgSection.Setup(_building);
            // The description comes from the translation key formed by the template name plus
            // "_description".
            _buildingDescription.text = TranslationManager.Instance.GetTranslation(_building.Template.Name + "_description");
        }
    }
}
