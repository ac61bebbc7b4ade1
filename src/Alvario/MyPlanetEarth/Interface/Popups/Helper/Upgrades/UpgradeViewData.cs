/*
 * Wraps one upgrade of any kind behind a single view model, picking the adapter from the
 * constructor overload. Every property and action forwards to that adapter on each access, so
 * values reflect the current game state and list properties build new lists on every read. A view
 * that registers OnUpgradeUnlocked must call OnDestroy to remove the adapter's event handler.
 * GetUpgradeType and GetBuilding recover the concrete kind from the adapter or its template.
 */
using UnityEngine;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interface.Popups.Helper.Upgrades;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Upgrades;
using System.Collections.Generic;
using System.Linq;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper.Upgrades
{
    public class UpgradeViewData {
        private readonly IUpgradeViewAdapter _adapter;
        
        public UpgradeViewData(TechnologiesTemplate technologyTemplate) {
            _adapter = new TechnologyUpgradeViewAdapter(technologyTemplate);
        }
        /// <summary>
        /// The building adapter also keeps the building, which GetBuilding returns.
        /// </summary>
        public UpgradeViewData(Building building, UpgradesTemplate upgradesTemplate) {
            _adapter = new BuildingUpgradeAdapter(building, upgradesTemplate);
        }
        public UpgradeViewData(EducationProgramTemplate educationProgramTemplate) {
            _adapter = new EducationProgramUpgradeAdapter(educationProgramTemplate);
        }
        public UpgradeViewData(GlobalUpgradesTemplate globalUpgradesTemplate) {
            _adapter = new GlobalUpgradeAdapter(globalUpgradesTemplate);
        }
        
        public int DisplayPosition => _adapter.GetDisplayPosition();
        public int Id => _adapter.GetId();
        public int UpgradeStep => _adapter.GetUpgradeStep();
        public string DisplayName => _adapter.GetDisplayName();
        public string Description => _adapter.GetDescription();
        public int Price => _adapter.GetPrice();
        /// <summary>
        /// Recomputed on each read. For global upgrades this runs three ApplyUpgrade calls every
        /// time.
        /// </summary>
        public Impact Impact => _adapter.GetImpact();
        public AbstractTemplate Template => _adapter.GetTemplate();
        public bool IsUpgradeUnlocked => _adapter.IsUpgradeUnlocked();
        public bool IsUpgradeLocked => _adapter.IsUpgradeLocked();
        public bool IsUpgradeDeactivatable => _adapter.IsUpgradeDeactivatable();
        public bool IsUpgradeUnlockable => _adapter.IsUpgradeUnlockable();
        public List<int> RequiredUpgradeIds => _adapter.GetRequiredUpgradeIds();
        /// <summary>
        /// Creates new UpgradeViewData objects, each with its own adapter, every time it is read.
        /// </summary>
        public List<UpgradeViewData> RequiredUpgrades => _adapter.GetRequiredUpgrades();

        /// <summary>
        /// Not a Unity callback, so owners must call it themselves to drop the unlock subscription.
        /// </summary>
        public void OnDestroy() {
            _adapter.UnregisterEvents();
        }
        public void OnUpgradeUnlocked(System.Action callback) {
            _adapter.OnUpgradeUnlocked(callback);
        }
        public void ShowUnlockPopup() {
            _adapter.ShowUnlockPopup();
        }
        public void DeactivateUpgrade() {
            _adapter.DeactivateUpgrade();
        }
        public void UnlockUpgrade() {
            _adapter.UnlockUpgrade();
        }
        public UpgradeType GetUpgradeType() {
            // NONE is returned when there is no template to inspect.
            if (_adapter == null || _adapter.GetTemplate() == null) {
                return UpgradeType.NONE;
            }
            
            AbstractTemplate template = _adapter.GetTemplate();
            // Checked by the template's runtime type, so a building upgrade reports
            // BUILDING_UPGRADE.
            if (template is UpgradesTemplate) {
                return UpgradeType.BUILDING_UPGRADE;
            } 
            if (template is EducationProgramTemplate) {
                return UpgradeType.EDUCATION_PROGRAM;
            }
            if (template is GlobalUpgradesTemplate) {
                return UpgradeType.GLOBAL_UPGRADE;
            } 
            if (template is TechnologiesTemplate) {
                return UpgradeType.TECHNOLOGY;
            }
            
            return UpgradeType.NONE;
        }
        /// <summary>
        /// Example: entries with steps 1, 2 and 1, filtered with step 1, yield the first and third
        /// in their original order.
        /// </summary>
        public static List<UpgradeViewData> GetDataByUpgradeStep(List<UpgradeViewData> data, int upgradeStep) {
            return data.Where(x => x.UpgradeStep == upgradeStep).ToList();
        }
        public Building GetBuilding() {
            // Only building upgrades carry a building, so every other kind returns null.
            if (_adapter is BuildingUpgradeAdapter buildingAdapter) {
                return buildingAdapter.Building;
            }
            return null;
        }
    }
}
