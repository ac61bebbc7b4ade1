/*
 * Wraps one upgrade template together with the building it applies to, so an upgrade popup can
 * read the upgrade's display data and change its state. Text, price, id and requirements come from
 * the template. State queries and actions go to the building's UpgradeState. Most queries return
 * false or do nothing when the building is null. IsUpgradeUnlockable, UnlockUpgrade and GetImpact
 * require a non-null building. A view subscribes with OnUpgradeUnlocked and should call
 * UnregisterEvents when it is done, so the handler is removed from the building's event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interface.Popups.Helper;
using Alvario.MyPlanetEarth.Interface.Popups.Helper.Upgrades;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Upgrades;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper.Upgrades
{
    public class BuildingUpgradeAdapter : IUpgradeViewAdapter {
        private readonly UpgradesTemplate _template;
        /// <summary>
        /// Holds the exact wrapper delegate added to OnUnlockUpgrade, so that UnregisterEvents can
        /// remove that same instance later.
        /// </summary>
        private Action<UpgradesTemplate> _onUpgradeUnlocked;
        
        public Building Building => _building;
        private readonly Building _building;

        public BuildingUpgradeAdapter(Building building, UpgradesTemplate template) {
            _building = building;
            _template = template;
        }

        public int GetDisplayPosition() => _template.DisplayInt;
        public int GetId() => _template.Id;
        public int GetUpgradeStep() => _template.UpgradeStep;
        /// <summary>
        /// The translation key is the template name with a suffix; for example, a name "solar"
        /// looks up "solar_upgrade", and the description looks up "solar_upgradedescription".
        /// </summary>
        public string GetDisplayName() => TranslationManager.Instance.GetTranslation(_template.Name + "_upgrade");
        public string GetDescription() => TranslationManager.Instance.GetTranslation(_template.Name + "_upgradedescription");
        public int GetPrice() => _template.Price;

        public AbstractTemplate GetTemplate() => _template;

        public bool IsUpgradeUnlocked() => _building != null && _building.UpgradeState.IsUpgradeUnlocked(GetId());

        /// <summary>
        /// An upgrade counts as locked if its own id is locked or if any id it requires is locked.
        /// Without a building it is never locked.
        /// </summary>
        public bool IsUpgradeLocked() {
            if (_building == null) return false;

            if(_building.UpgradeState.IsUpgradeLocked(GetId())) return true;
            foreach (var id in GetRequiredUpgradeIds()) {
                if (_building.UpgradeState.IsUpgradeLocked(id)) {
                    return true;
                }
            }

            return false;
        }

        public void UnregisterEvents() {
            if (_onUpgradeUnlocked == null || _building == null) return;

            _building.UpgradeState.OnUnlockUpgrade -= _onUpgradeUnlocked;
        }
        public void OnUpgradeUnlocked(Action callback) {
            if (callback == null || _building == null) return;
            // Removing the previous wrapper first means repeated calls leave only one
            // subscription, holding the latest callback.
            UnregisterEvents();
            // The event's template argument is discarded, so the callback fires for any upgrade
            // unlocked on this building, not only this one.
            _onUpgradeUnlocked = (data) => callback();
            _building.UpgradeState.OnUnlockUpgrade += _onUpgradeUnlocked;
        }
    
        /// <summary>
        /// Returns a new list each time, so callers can change it without touching the template; it
        /// is empty when the template lists no requirements.
        /// </summary>
        public List<int> GetRequiredUpgradeIds() {
            List<int> requirements = new List<int>();
            
            if (_template.RequiredUpgrade != null && _template.RequiredUpgrade.Any()) {
                requirements.AddRange(_template.RequiredUpgrade);
            }

            return requirements;
        }
        public void ShowUnlockPopup() {
            if(_template == null || _building == null) return;
            PopupManager.Instance.ShowPopup<UpgradeUnlockPopup>(new UpgradeViewData(_building, _template));
        }
        public void DeactivateUpgrade() {
            if(_template == null || _building == null) return;
            _building.UpgradeState.DeactivateUpgrade(_template);
        }
        public bool IsUpgradeDeactivatable() {
            if(_template == null || _building == null) return false;
            
            return _building.UpgradeState.IsUpgradeDeactivatable(_template);
        }

        public List<UpgradeViewData> GetRequiredUpgrades() {
            List<UpgradeViewData> requirements = new List<UpgradeViewData>();
            // Required technologies are added first, then required building upgrades, each
            // resolved from its id through UpgradesTemplate.GetConfig.
            TechnologiesTemplate.GetRequiredTechnologies(_template).ForEach(x => requirements.Add(new UpgradeViewData(x)));
            GetRequiredUpgradeIds().ForEach(x => requirements.Add(new UpgradeViewData(_building, UpgradesTemplate.GetConfig(x))));
            return requirements;
        }

        /// <summary>
        /// Returns only the change this upgrade would cause, starting from the building's current
        /// upgraded impact. For example, a base ecology of 10 that becomes 12 after this template
        /// is applied gives an ecology impact of 2.
        /// </summary>
        public Impact GetImpact()
        {
            float baseImpactEcology = BuildingsTemplate.GetUpgradedImpactEcology(_building);
            float baseImpactSocial = BuildingsTemplate.GetUpgradedImpactSocial(_building);
            float baseImpactEconomy = BuildingsTemplate.GetUpgradedImpactEconomy(_building);

            float upgradedImpactEcology = UpgradeActions.ApplyUpgrade(UpgradeConfigToken.UpgradeTargetToken.IMPACT_ECOLOGY, baseImpactEcology, _template);
            float upgradedImpactSocial = UpgradeActions.ApplyUpgrade(UpgradeConfigToken.UpgradeTargetToken.IMPACT_SOCIAL, baseImpactSocial, _template);
            float upgradedImpactEconomy = UpgradeActions.ApplyUpgrade(UpgradeConfigToken.UpgradeTargetToken.IMPACT_ECONOMY, baseImpactEconomy, _template);
            
            var impactEconomy = upgradedImpactEconomy - baseImpactEconomy;
            var impactEcology = upgradedImpactEcology - baseImpactEcology;
            var impactSocial = upgradedImpactSocial - baseImpactSocial;
            
            // Impact takes its arguments in the order economy, ecology, social, which differs from
            // the order in which they are computed above.
            return new Impact(impactEconomy, impactEcology, impactSocial);
        }

        public bool IsUpgradeUnlockable() {
            return _building.UpgradeState.IsUpgradeUnlockable(_template);
        }

        public void UnlockUpgrade() {
            _building.UpgradeState.UnlockUpgrade(_template);
        }
    }
}
