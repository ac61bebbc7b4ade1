/*
 * Tracks which global upgrade templates are unlocked, caches their combined Impact on economy,
 * ecology and social, and lets UpgradeActions modify target values using the unlocked list.
 * Unlocking or deactivating an upgrade raises OnGlobalUpgradeUnlocked, asks the GameManager's game
 * values to recompute, and then rebuilds the cached impact from each unlocked template's addition
 * and subtraction actions. Save writes the unlocked ids into the savegame. Load clears the list
 * and replays each saved id through UnlockGlobalUpgrade, so the event and recomputation run once
 * per restored id.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Savegame;
using Alvario.MyPlanetEarth.Upgrades;
using Alvario.MyPlanetEarth.Utility;

namespace Alvario.MyPlanetEarth.Manager
{
    public struct Impact
    {
        public float economy;
        public float ecology;
        public float social;

        /// <summary>
        /// Only this constructor passes the values through Truncate. Object initializers, as used
        /// by +, Lerp and CalculateGlobalUpgradesImpact, assign fields directly.
        /// </summary>
        public Impact(float economy, float ecology, float social)
        {
            this.economy = economy.Truncate();
            this.ecology = ecology.Truncate();
            this.social = social.Truncate();
        }

        /// <summary>
        /// Each operand component is truncated before adding, but the sum itself is not truncated
        /// again.
        /// </summary>
        public static Impact operator +(Impact a, Impact b) => new Impact
        {
            ecology = a.ecology.Truncate() + b.ecology.Truncate(),
            social = a.social.Truncate() + b.social.Truncate(),
            economy = a.economy.Truncate() + b.economy.Truncate()
        };

        /// <summary>
        /// Counts as an impact as soon as any single component reaches a magnitude of 0.01 after
        /// truncation.
        /// </summary>
        public bool HasImpact()
        {
            return 
                Mathf.Abs(economy.Truncate()) >= 0.01f || 
                Mathf.Abs(ecology.Truncate()) >= 0.01f || 
                Mathf.Abs(social.Truncate()) >= 0.01f;
        }
        
        /// <summary>
        /// Mathf.Lerp clamps alpha to 0..1. For example, economy 2 and 4 at alpha 0.5 gives 3.
        /// </summary>
        public static Impact Lerp(Impact a, Impact b, float alpha) => new Impact
        {
            economy = Mathf.Lerp(a.economy, b.economy, alpha),
            ecology = Mathf.Lerp(a.ecology, b.ecology, alpha),
            social = Mathf.Lerp(a.social, b.social, alpha)
        };

        /// <summary>
        /// Compares the components in the order ecology, economy, social and returns false at the
        /// first one outside epsilon.
        /// </summary>
        public bool IsEqual(Impact other, float epsilon = 0.01f)
        {
            if (!ecology.IsEqual(other.ecology, epsilon)) return false;
            if (!economy.IsEqual(other.economy, epsilon)) return false;
            if (!social.IsEqual(other.social, epsilon)) return false;
            return true;
        }

        public override string ToString()
        {
            return "[ecology: " + ecology.Truncate() + ", social:" + social.Truncate() + ", economy: " + economy.Truncate() + "]";
        }
    }

    public class GlobalUpgrades
    {
        /// <summary>
        /// Entries stay in unlock order, and Save writes them in that order.
        /// </summary>
        private List<GlobalUpgradesTemplate> _unlockedGlobalUpgrades = new List<GlobalUpgradesTemplate>();
        public List<GlobalUpgradesTemplate> UnlockedGlobalUpgrades => _unlockedGlobalUpgrades;

        /// <summary>
        /// This value is refreshed only by CalculateGlobalUpgradesImpact. Clear leaves it
        /// unchanged.
        /// </summary>
        private Impact _globalUpgradeImpact;

        public event System.Action<GlobalUpgradesTemplate> OnGlobalUpgradeUnlocked;

        /// <summary>
        /// Null templates and ids that are already unlocked are ignored, so the list never holds
        /// duplicates from this path.
        /// </summary>
        public void UnlockGlobalUpgrade(GlobalUpgradesTemplate globalUpgradeTemplate)
        {
            if (globalUpgradeTemplate == null) return;
            if (IsGlobalUpgradeUnlocked(globalUpgradeTemplate.Id)) return;

            _unlockedGlobalUpgrades.Add(globalUpgradeTemplate);

            // The event fires before ComputeAll and the impact rebuild, so handlers reading
            // GetGlobalUpgradesImpact still see the previous value.
            OnGlobalUpgradeUnlocked?.Invoke(globalUpgradeTemplate);

            GameManager.Instance.GameValues.ComputeAll();
            CalculateGlobalUpgradesImpact();
        }

        /// <summary>
        /// Removes every entry with the template's id. Subscribers receive deactivations through
        /// the same unlock event.
        /// </summary>
        public void DeactivateGlobalUpgrade(GlobalUpgradesTemplate template)
        {
            if (!IsGlobalUpgradeUnlocked(template.Id)) return;

            _unlockedGlobalUpgrades.RemoveAll(x => x.Id == template.Id);

            OnGlobalUpgradeUnlocked?.Invoke(template);

            GameManager.Instance.GameValues.ComputeAll();
            CalculateGlobalUpgradesImpact();
        }

        public bool IsGlobalUpgradeUnlocked(int id)
        {
            return _unlockedGlobalUpgrades.Find(x => x.Id == id) != null;
        }

        public bool IsGlobalUpgradeUnlockable(GlobalUpgradesTemplate globalUpgradesTemplate)
        {
            // A null requirement list means there are no prerequisites. An empty list also returns
            // true.
            if (globalUpgradesTemplate.RequiredUpgrade == null) return true;

            foreach (var requiredUpgrade in globalUpgradesTemplate.RequiredUpgrade)
            {
                if (!IsGlobalUpgradeUnlocked(requiredUpgrade)) return false;
            }

            return true;
        }

        /// <summary>
        /// Returns false while any unlocked upgrade lists this template's id among its
        /// requirements.
        /// </summary>
        public bool IsGlobalUpgradeDeactivatable(GlobalUpgradesTemplate template)
        {
            foreach (var globalUpgrade in _unlockedGlobalUpgrades)
            {
                if (globalUpgrade.RequiredUpgrade == null) continue;
                if (globalUpgrade.RequiredUpgrade.Contains(template.Id)) return false;
            }

            return true;
        }

        public float ApplyUpgrade(string target, float baseValue)
        {
            return UpgradeActions.ApplyUpgrade<GlobalUpgradesTemplate>(target, baseValue, _unlockedGlobalUpgrades);
        }

        public int ApplyUpgrade(string target, int baseValue)
        {
            return UpgradeActions.ApplyUpgrade<GlobalUpgradesTemplate>(target, baseValue, _unlockedGlobalUpgrades);
        }

        public Impact GetGlobalUpgradesImpact()
        {
            return _globalUpgradeImpact;
        }

        private void CalculateGlobalUpgradesImpact()
        {
            // Starts from zero and sums every upgrade's additions, then its subtractions. For
            // example, +5 and −2 on ecology gives ecology 3.
            Impact impact = new Impact();
            foreach (var unlockedUpgrade in _unlockedGlobalUpgrades)
            {
                UpgradeActions actions = new UpgradeActions(unlockedUpgrade);

                actions.GetAdditionActions(UpgradeConfigToken.GlobalUpgradeTargetToken.IMPACT_ECOLOGY).ForEach(
                    x => impact.ecology += x.value);
                actions.GetAdditionActions(UpgradeConfigToken.GlobalUpgradeTargetToken.IMPACT_ECONOMY).ForEach(
                    x => impact.economy += x.value);
                actions.GetAdditionActions(UpgradeConfigToken.GlobalUpgradeTargetToken.IMPACT_SOCIAL).ForEach(
                    x => impact.social += x.value);

                actions.GetSubtractionActions(UpgradeConfigToken.GlobalUpgradeTargetToken.IMPACT_ECOLOGY).ForEach(
                    x => impact.ecology -= x.value);
                actions.GetSubtractionActions(UpgradeConfigToken.GlobalUpgradeTargetToken.IMPACT_ECONOMY).ForEach(
                    x => impact.economy -= x.value);
                actions.GetSubtractionActions(UpgradeConfigToken.GlobalUpgradeTargetToken.IMPACT_SOCIAL).ForEach(
                    x => impact.social -= x.value);
            }

            _globalUpgradeImpact = impact;
        }

        public void Clear()
        {
            // Empties only the list. The cached impact keeps its old value until it is
            // recalculated.
            _unlockedGlobalUpgrades.Clear();
        }

        public void Save(GameStatsSavedata save)
        {
            // Appends to the save's list without clearing it first.
            _unlockedGlobalUpgrades.ForEach(x => save.UnlockedGlobalUpgrades.Add(x.Id));
        }

        public void Load(GameStatsSavedata save)
        {
            // Clearing first keeps an already-unlocked id from being skipped during the replay.
            Clear();

            if (save.UnlockedGlobalUpgrades != null && save.UnlockedGlobalUpgrades.Count > 0)
            {
                foreach (var id in save.UnlockedGlobalUpgrades)
                {
                    UnlockGlobalUpgrade(GlobalUpgradesTemplate.GetConfig(id));
                }
            }

            // When the save holds no ids, UnlockGlobalUpgrade never runs, so this call is what
            // brings the cached impact in line with the cleared list.
            CalculateGlobalUpgradesImpact();
        }
    }
}
