/*
 * Evaluates upgrade templates as small lists of actions, each naming an operation token and a
 * target string. An instance reads a template's three action slots in order. The static
 * ApplyUpgrade overloads build one instance per upgrade, sort the actions matching a target into
 * addition, reduction and multiplier groups, and fold them into a base value. HasUnlockAction and
 * HasLockAction check only fixed slots, so templates must place unlock actions first and lock
 * actions second.
 */
using System.Collections.Generic;
using System.Linq;
using Alvario.MyPlanetEarth.Configuration.Templates;

namespace Alvario.MyPlanetEarth.Upgrades {
    public class UpgradeActions {
        private readonly List<UpgradeAction> _actions = new List<UpgradeAction>();
        
        public UpgradeActions(IUpgradeTemplate template) {
            _actions.Add(template.GetAction1());
            _actions.Add(template.GetAction2());
            _actions.Add(template.GetAction3());
        }

        public static float ApplyUpgrade<T>(string target, float baseValue, T upgrade) where T : IUpgradeTemplate {
            return ApplyUpgrade(target, baseValue, new List<T> { upgrade });
        }

        /// <summary>
        /// All additions run before all reductions, and both run before all multipliers, whatever
        /// the upgrade order; e.g. base 10 with +5, -2 and x1.5 gives (10+5-2)*1.5 = 19.5. An empty
        /// list returns baseValue unchanged.
        /// </summary>
        public static float ApplyUpgrade<T>(string target, float baseValue, List<T> unlockedUpgrades) where T : IUpgradeTemplate {
            float res = baseValue;
            List<UpgradeAction> additionsActions = new List<UpgradeAction>();
            List<UpgradeAction> subtractionActions = new List<UpgradeAction>();
            List<UpgradeAction> multiplierActions = new List<UpgradeAction>();
                
            foreach (T upgradeTemplate in unlockedUpgrades) {
                UpgradeActions upgradeActions = new UpgradeActions(upgradeTemplate);
                additionsActions.AddRange(upgradeActions.GetAdditionActions(target));
                subtractionActions.AddRange(upgradeActions.GetSubtractionActions(target));
                multiplierActions.AddRange(upgradeActions.GetMultiplierActions(target));
            }
            
            additionsActions.ForEach(x => res += x.value);
            subtractionActions.ForEach(x => res -= x.value);
            multiplierActions.ForEach(x => res *= x.value);
            return res;
        }

        /// <summary>
        /// The cast truncates toward zero, so the 19.5 example yields 19 and a result of -0.7
        /// yields 0.
        /// </summary>
        public static int ApplyUpgrade<T>(string target, int baseValue, List<T> unlockedUpgrades) where T : IUpgradeTemplate {
            return (int)ApplyUpgrade(target, (float)baseValue, unlockedUpgrades);
        }

        /// <summary>
        /// Only slot 0 (GetAction1) counts as an unlock action; an Unlock in another slot is
        /// ignored.
        /// </summary>
        public bool HasUnlockAction(string target) {
            if (_actions.Any() == false) return false;
            return _actions[0].target == target && _actions[0].action == UpgradeConfigToken.UpgradeActionToken.UNLOCK;
        }
        
        /// <summary>
        /// Only slot 1 (GetAction2) counts; UpgradeState passes an upgrade id converted to a string
        /// as the target here.
        /// </summary>
        public bool HasLockAction(string target) {
            if (_actions.Count < 2) return false;
            return _actions[1].target == target && _actions[1].action == UpgradeConfigToken.UpgradeActionToken.LOCK;
        }

        /// <summary>
        /// Matches use string equality on both the action and target tokens; the same filter shape
        /// is repeated for Reduce and Multiplier below.
        /// </summary>
        public List<UpgradeAction> GetAdditionActions(string target) {
            List<UpgradeAction> result = new List<UpgradeAction>();
            foreach (UpgradeAction action in _actions) {
                if (action.action == UpgradeConfigToken.UpgradeActionToken.INCREASE && action.target == target) {
                    result.Add(action);
                }
            }
            return result;
        }
        
        public List<UpgradeAction> GetSubtractionActions(string target) {
            List<UpgradeAction> result = new List<UpgradeAction>();
            foreach (UpgradeAction action in _actions) {
                if (action.action == UpgradeConfigToken.UpgradeActionToken.REDUCE && action.target == target) {
                    result.Add(action);
                }
            }
            return result;
        }

        public List<UpgradeAction> GetMultiplierActions(string target) {
            List<UpgradeAction> result = new List<UpgradeAction>();
            foreach (UpgradeAction action in _actions) {
                if (action.action == UpgradeConfigToken.UpgradeActionToken.MULTIPLIER && action.target == target) {
                    result.Add(action);
                }
            }
            return result;
        }
    }
}
