/*
 * Presents a technology template through IUpgradeViewAdapter so upgrade views can show and act on
 * it like the other upgrade kinds. Display data is read from the template, and translated strings
 * use the name plus "_technology" or "_technologydescription". Unlock checks, unlocking and
 * deactivation go to GameManager.Instance.TechnologyUpgrades. A single wrapped unlock callback is
 * kept and replaced on each registration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interface.Popups.Helper;
using Alvario.MyPlanetEarth.Interface.Popups.Helper.Upgrades;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper.Upgrades
{
    public class TechnologyUpgradeViewAdapter : IUpgradeViewAdapter {
        private readonly TechnologiesTemplate _template;
        /// <summary>
        /// Keeps the delegate that was added to OnTechnologyUnlocked, which is needed to remove it
        /// again.
        /// </summary>
        private Action<TechnologiesTemplate> _onTechnologyUnlocked;

        public TechnologyUpgradeViewAdapter(TechnologiesTemplate template) {
            _template = template;
        }

        public int GetDisplayPosition() => _template.DisplayInt;
        public int GetId() => _template.Id;
        /// <summary>
        /// The upgrade step is the template's TechStep, and views group entries by it.
        /// </summary>
        public int GetUpgradeStep() => _template.TechStep;
        public string GetDisplayName() => TranslationManager.Instance.GetTranslation(_template.Name + "_technology");
        public string GetDescription() => TranslationManager.Instance.GetTranslation(_template.Name + "_technologydescription");
        public int GetPrice() => _template.Price;
        public AbstractTemplate GetTemplate() => _template;
        public bool IsUpgradeUnlocked() => GameManager.Instance.TechnologyUpgrades.IsTechnologyUnlocked(GetId());
        /// <summary>
        /// Technologies never report a locked state here.
        /// </summary>
        public bool IsUpgradeLocked() => false;

        public void UnregisterEvents() {
            // With no callback registered there is no handler to remove.
            if(_onTechnologyUnlocked == null) return;
            GameManager.Instance.TechnologyUpgrades.OnTechnologyUnlocked -= _onTechnologyUnlocked;
        }
        public void OnUpgradeUnlocked(Action callback) {
            if(callback == null) return;
            // Removes the previous wrapper so at most one handler from this adapter is on the
            // event.
            UnregisterEvents();
            // The unlocked technology passed by the event is ignored, so every technology unlock
            // triggers the callback.
            _onTechnologyUnlocked = (data) => callback();
            GameManager.Instance.TechnologyUpgrades.OnTechnologyUnlocked += _onTechnologyUnlocked;
        }

        /// <summary>
        /// Builds a new list from RequiredTechnology. A null or empty field gives an empty list.
        /// </summary>
        public List<int> GetRequiredUpgradeIds() {
            List<int> requirements = new List<int>();
            
            if (_template.RequiredTechnology != null && _template.RequiredTechnology.Any()) {
                requirements.AddRange(_template.RequiredTechnology);
            }

            return requirements;
        }
        public void ShowUnlockPopup() {
            PopupManager.Instance.ShowPopup<UpgradeUnlockPopup>(new UpgradeViewData(_template));
        }
        public void DeactivateUpgrade() {
            GameManager.Instance.TechnologyUpgrades.DeactivateTechnology(_template);
        }
        public bool IsUpgradeDeactivatable() {
            return GameManager.Instance.TechnologyUpgrades.IsTechnologyDeactivatable(_template);
        }

        public List<UpgradeViewData> GetRequiredUpgrades() {
            List<UpgradeViewData> requirements = new List<UpgradeViewData>();
            // Required ids become view data through TechnologiesTemplate.GetConfig, in template
            // order.
            GetRequiredUpgradeIds().ForEach(x => requirements.Add(new UpgradeViewData(TechnologiesTemplate.GetConfig(x))));
            return requirements;
        }

        /// <summary>
        /// Technologies report zero impact on all three axes.
        /// </summary>
        public Impact GetImpact()
        {
            return new Impact(0, 0, 0);
        }

        public bool IsUpgradeUnlockable()
        {
            return GameManager.Instance.TechnologyUpgrades.IsTechnologyUnlockable(_template);
        }

        public void UnlockUpgrade() {
            GameManager.Instance.TechnologyUpgrades.UnlockTechnology(_template);
        }
    }
}
