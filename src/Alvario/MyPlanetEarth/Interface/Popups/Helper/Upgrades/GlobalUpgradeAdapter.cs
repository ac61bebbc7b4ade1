/*
 * Presents a global upgrade template through IUpgradeViewAdapter for the shared upgrade views.
 * Display data comes from the template, and translated text uses the template name plus "_upgrade"
 * or "_upgradedescription". State queries and actions are delegated to
 * GameManager.Instance.GlobalUpgrades. Unlike the other adapters, the impact is computed from the
 * template's upgrade effects, and only one unlock callback is kept at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interface.Popups.Helper;
using Alvario.MyPlanetEarth.Interface.Popups.Helper.Upgrades;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Upgrades;
using static Alvario.MyPlanetEarth.Configuration.Templates.GlobalUpgradesTemplate;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper.Upgrades
{
    public class GlobalUpgradeAdapter : IUpgradeViewAdapter {
        private readonly GlobalUpgradesTemplate _template;
        /// <summary>
        /// Stores the wrapper given to the event so UnregisterEvents can remove that exact
        /// delegate.
        /// </summary>
        private Action<GlobalUpgradesTemplate> _onUpgradeUnlocked;

        public GlobalUpgradeAdapter(GlobalUpgradesTemplate template) {
            _template = template;
        }

        public int GetDisplayPosition() => _template.DisplayInt;
        public int GetId() => _template.Id;
        public int GetUpgradeStep() => _template.UpgradeStep;
        public string GetDisplayName() => TranslationManager.Instance.GetTranslation(_template.Name + "_upgrade");
        public string GetDescription() => TranslationManager.Instance.GetTranslation(_template.Name + "_upgradedescription");
        public int GetPrice() => _template.Price;
        public AbstractTemplate GetTemplate() => _template;
        public bool IsUpgradeUnlocked() => GameManager.Instance.GlobalUpgrades.IsGlobalUpgradeUnlocked(GetId());
        /// <summary>
        /// Global upgrades never report a locked state here.
        /// </summary>
        public bool IsUpgradeLocked() => false;

        public void UnregisterEvents() {
            // Skips removal when no callback was ever registered.
            if(_onUpgradeUnlocked == null) return;
            GameManager.Instance.GlobalUpgrades.OnGlobalUpgradeUnlocked -= _onUpgradeUnlocked;
        }
        public void OnUpgradeUnlocked(Action callback) {
            if(callback == null) return;
            // Drops any previous wrapper first, so calling this again replaces the callback
            // instead of adding a second one.
            UnregisterEvents();
            // The event's template argument is discarded, so the callback fires on every global
            // upgrade unlock.
            _onUpgradeUnlocked = (data) => callback();
            GameManager.Instance.GlobalUpgrades.OnGlobalUpgradeUnlocked += _onUpgradeUnlocked;
        }

        /// <summary>
        /// Returns a fresh list of RequiredUpgrade ids. A null or empty field yields an empty list,
        /// not null.
        /// </summary>
        public List<int> GetRequiredUpgradeIds() {
            List<int> requirements = new List<int>();
            
            if (_template.RequiredUpgrade != null && _template.RequiredUpgrade.Any()) {
                requirements.AddRange(_template.RequiredUpgrade);
            }

            return requirements;
        }
        public void ShowUnlockPopup() {
            // Opens the unlock popup with a new UpgradeViewData wrapping this template.
            PopupManager.Instance.ShowPopup<UpgradeUnlockPopup>(new UpgradeViewData(_template));
        }
        public void DeactivateUpgrade() {
            GameManager.Instance.GlobalUpgrades.DeactivateGlobalUpgrade(_template);
        }
        public bool IsUpgradeDeactivatable() {
            return GameManager.Instance.GlobalUpgrades.IsGlobalUpgradeDeactivatable(_template);
        }

        public List<UpgradeViewData> GetRequiredUpgrades() {
            List<UpgradeViewData> requirements = new List<UpgradeViewData>();
            // Turns each required id into view data through GlobalUpgradesTemplate.GetConfig,
            // keeping the template's order.
            GetRequiredUpgradeIds().ForEach(x => requirements.Add(new UpgradeViewData(GlobalUpgradesTemplate.GetConfig(x))));
            return requirements;
        }

        /// <summary>
        /// Each figure is what UpgradeActions.ApplyUpgrade returns for that impact target when
        /// starting from a base value of 0 with this template.
        /// </summary>
        public Impact GetImpact()
        {
            var economy = UpgradeActions.ApplyUpgrade(UpgradeConfigToken.UpgradeTargetToken.IMPACT_ECONOMY, 0, _template);
            var ecology = UpgradeActions.ApplyUpgrade(UpgradeConfigToken.UpgradeTargetToken.IMPACT_ECOLOGY, 0, _template);
            var social = UpgradeActions.ApplyUpgrade(UpgradeConfigToken.UpgradeTargetToken.IMPACT_SOCIAL, 0, _template);
            
            return new Impact(economy, ecology, social);
        }
        public bool IsUpgradeUnlockable()
        {
            return GameManager.Instance.GlobalUpgrades.IsGlobalUpgradeUnlockable(_template);
        }

        public void UnlockUpgrade() {
            GameManager.Instance.GlobalUpgrades.UnlockGlobalUpgrade(_template);
        }
    }
}
