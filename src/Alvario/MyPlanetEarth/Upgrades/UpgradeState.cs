/*
 * Tracks which upgrade templates a single building has unlocked and answers questions about them.
 * Every addition goes through AddUpgrade, which drops null templates, templates not available for
 * the building's template and ids already present, so the list holds each upgrade id at most once.
 * UnlockUpgrade and DeactivateUpgrade notify subscribers and recompute the global game values,
 * while Load and CopyFrom fill the list silently. Value queries delegate to UpgradeActions over
 * the whole unlocked list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Savegame;

namespace Alvario.MyPlanetEarth.Upgrades {
    public class UpgradeState {
        public List<UpgradesTemplate> UnlockedUpgrades => _unlockedUpgrades;
        public event Action<UpgradesTemplate> OnUnlockUpgrade;

        private readonly Interactables.Building _building;
        private readonly List<UpgradesTemplate> _unlockedUpgrades = new List<UpgradesTemplate>();

        public UpgradeState(Interactables.Building building) {
            _building = building;
        }

        /// <summary>
        /// The event and the recompute run even if AddUpgrade rejected the template.
        /// </summary>
        public void UnlockUpgrade(UpgradesTemplate template) {
            AddUpgrade(template);
            OnUnlockUpgrade?.Invoke(template);
            GameManager.Instance.GameValues.ComputeAll();
        }
        
        /// <summary>
        /// Raises the same OnUnlockUpgrade event as unlocking, so subscribers must read the list to
        /// tell which happened.
        /// </summary>
        public void DeactivateUpgrade(UpgradesTemplate template) {
            _unlockedUpgrades.RemoveAll(x => x.Id == template.Id);
            OnUnlockUpgrade?.Invoke(template);
            GameManager.Instance.GameValues.ComputeAll();
        }

        public float ApplyUpgrade(string target, float baseValue) {
            return UpgradeActions.ApplyUpgrade(target, baseValue, _unlockedUpgrades);
        }
        
        public int ApplyUpgrade(string target, int baseValue) {
            return UpgradeActions.ApplyUpgrade(target, baseValue, _unlockedUpgrades);
        }
        
        /// <summary>
        /// True if any unlocked upgrade has an Unlock action for target in its first action slot.
        /// </summary>
        public bool IsFeatureUnlocked(string target) {
            foreach (UpgradesTemplate upgradesTemplate in _unlockedUpgrades) {
                UpgradeActions upgradeActions = new UpgradeActions(upgradesTemplate);
                if (upgradeActions.HasUnlockAction(target)) {
                    return true;
                }
            }
            return false;
        }

        public bool IsUpgradeUnlocked(UpgradesTemplate template) {
            return IsUpgradeUnlocked(template.Id);
        }
        
        public bool IsUpgradeUnlocked(int upgradeId) {
            return _unlockedUpgrades.FirstOrDefault(x => x.Id == upgradeId) != null;
        }
        
        /// <summary>
        /// Every listed required upgrade must already be unlocked on this building, and every
        /// required technology must be unlocked globally; a null RequiredUpgrade list skips the
        /// first check.
        /// </summary>
        public bool IsUpgradeUnlockable(UpgradesTemplate template) {
            if (template == null) return false;
            
            if (template.RequiredUpgrade != null) {
                foreach (int requiredUpgradeID in template.RequiredUpgrade) {
                    if (IsUpgradeUnlocked(requiredUpgradeID) == false) {
                        return false;
                    }
                }
            }
        
            foreach (TechnologiesTemplate requiredTechnology in TechnologiesTemplate.GetRequiredTechnologies(template)) {
                if (GameManager.Instance.TechnologyUpgrades.IsTechnologyUnlocked(requiredTechnology.Id) == false) {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Blocked while any unlocked upgrade lists template among its requirements; it does not
        /// check that template itself is unlocked.
        /// </summary>
        public bool IsUpgradeDeactivatable(UpgradesTemplate template) {
            foreach (UpgradesTemplate requiredTemplate in _unlockedUpgrades) {
                if (requiredTemplate.RequiredUpgrade != null && requiredTemplate.RequiredUpgrade.Contains(template.Id)) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Locked when an unlocked upgrade has a Lock action on this id in its second slot, or,
        /// recursively, when any required upgrade is locked. For example, if C requires B, B
        /// requires A and A is lock-targeted, then A, B and C all report locked.
        /// </summary>
        public bool IsUpgradeLocked(int upgradeId) {
            foreach (UpgradesTemplate upgradesTemplate in _unlockedUpgrades) {
                UpgradeActions upgradeActions = new UpgradeActions(upgradesTemplate);
                if (upgradeActions.HasLockAction(upgradeId.ToString())) {
                    return true;
                }
            }
            
            UpgradesTemplate template = UpgradesTemplate.GetConfig(upgradeId);
            if (template == null) return false;
            if (template.RequiredUpgrade == null) return false;

            foreach (int requiredUpgradeId in template.RequiredUpgrade) {
                if (IsUpgradeLocked(requiredUpgradeId)) {
                    return true;
                }
            }
            
            return false;
        }
        
        public int GetUpgradeCount() {
            return _unlockedUpgrades.Count;
        }

        public void Save(BuildingSavedata savedata) {
            // Appends ids without clearing savedata.UnlockedUpgrades, so it expects a list that is
            // empty for this building.
            foreach (UpgradesTemplate upgrade in _unlockedUpgrades) {
                savedata.UnlockedUpgrades.Add(upgrade.Id);
            }
        }

        public void Load(BuildingSavedata savedata) {
            if (savedata.UnlockedUpgrades == null) return;
            
            // Ids that no longer resolve or that fail the availability check are dropped, and no
            // event or recompute happens.
            foreach (int id in savedata.UnlockedUpgrades) {
                AddUpgrade(id);
            }
        }

        public void CopyFrom(UpgradeState other) {
            if (other == null) return;
            
            // Adds on top of existing entries rather than replacing them; the other state's
            // upgrades are filtered against this building's template.
            foreach (UpgradesTemplate upgrade in other.UnlockedUpgrades) {
                AddUpgrade(upgrade);
            }
        }

        private void AddUpgrade(int upgradeId) {
            AddUpgrade(UpgradesTemplate.GetConfig(upgradeId));
        }

        private void AddUpgrade(UpgradesTemplate upgradeTemplate) {
            if (upgradeTemplate == null) return;
            if (!UpgradesTemplate.IsUpgradeAvailable(_building.Template, upgradeTemplate)) return;
            if (IsUpgradeUnlocked(upgradeTemplate)) return;

            _unlockedUpgrades.Add(upgradeTemplate);
        }
    }
}
