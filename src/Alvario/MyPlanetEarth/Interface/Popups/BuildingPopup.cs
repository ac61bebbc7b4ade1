/*
 * Base popup for a single building: it reads the building from the first Setup argument, fills the
 * tab group, header and optional info view, and redraws them when the building unlocks an upgrade.
 * The subscription made in Setup is removed in OnDestroy, so both rely on _building having been
 * set.
 */
using DG.Tweening;
using UnityEngine;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables;
using TMPro;
using UnityEngine.UI;
using Alvario.MyPlanetEarth.Interface.Popups.Helper;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class BuildingPopup : BasePopup
    {
        [SerializeField] protected BuildingInfoView _buildingInfoView;
        [SerializeField] protected PageTabGroup _pageTabGroup;
        [SerializeField] protected TMP_Text _header;
        protected Building _building;

        protected override void Setup(params object[] arguments)
        {
            // The base setup runs first, then argument 0 must be a Building because every later
            // step reads it.
            base.Setup(arguments);
            _building = GetArgument<Building>(arguments, 0);
            _pageTabGroup.Setup(_building);
            
            SetupHeader();

            // The info view is optional; subclasses or prefabs may leave it unassigned.
            if(_buildingInfoView != null)
            {
                _buildingInfoView.Setup(_building);
            }
            // Keeps the popup current while open; released in OnDestroy.
            _building.UpgradeState.OnUnlockUpgrade += UpdateUI;
        }

        public virtual void UpdateUI(UpgradesTemplate upgrade = null)
        {
            _pageTabGroup.UpdateUI();
            SetupHeader();
            if(_buildingInfoView != null)
            {
                _buildingInfoView.UpdateUI();
            }
        }

        public bool HasBuilding(Building building)
        {
            // Reference comparison, used to tell whether this popup already shows a given
            // building.
            return _building == building;
        }

        private void SetupHeader()
        {
            _header.text = TranslationManager.Instance.GetTranslation(_building.Template.Name);
        }

        public void HighlightUpgrade(UpgradesTemplate template)
        {
            // Switches to the upgrade content tab and then highlights the given upgrade on that
            // page.
            _pageTabGroup.SelectTab<BuildingUpgradeContentPage>(x => x.HighlightUpgrade(template));
        }

        protected virtual void OnDestroy()
        {
            _building.UpgradeState.OnUnlockUpgrade -= UpdateUI;
        }
    }
}
