/*
 * Keeps the stored nuclear trash in GameValues within its capacity. It reports whether free
 * capacity remains, which IsNuclearPowerEnabled tests with HasPositiveSignificance. It also finds
 * an atomic trash depony that could take the capacity upgrade.
 */
using Alvario.MyPlanetEarth.Interactables.Buildings.RecyclingBuildings;
using Alvario.MyPlanetEarth.Interface.Popups.Helper.Upgrades;
using Alvario.MyPlanetEarth.Utility;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Manager
{
    public class NuclearTrashCycle
    {
        private const int CAPACITY_UPGRADE_ID = 69;

        public static void Distribute(float trash)
        {
            var gameValues = GameManager.Instance.GameValues;
            // For example, 8 stored plus 5 added with capacity 10 gives 10. A negative amount can
            // lower the store, but never below 0.
            gameValues.NuclearTrash.Value = Mathf.Clamp(gameValues.NuclearTrash.Value + trash, 0, gameValues.NuclearTrashCapacity.GetValue());
        }

        public static bool IsNuclearPowerEnabled()
        {
            var gameValues = GameManager.Instance.GameValues;
            return (gameValues.NuclearTrashCapacity.GetValue() - gameValues.NuclearTrash.Value).HasPositiveSignificance();
        }

        public static UpgradeViewData FindCapacityUpgrade()
        {
            // Returns the first depony not paused for NoRoad whose capacity upgrade is still
            // locked but unlockable, or null if none qualifies.
            foreach (var depony in BuildingManager.Instance.GetBuildings<AtomicTrashDepony>())
            {
                if (depony.IsConditionPaused(Interactables.Building.PauseConditions.NoRoad))
                {
                    continue;
                }

                var template = Configuration.Templates.UpgradesTemplate.GetConfig(CAPACITY_UPGRADE_ID);

                if (!depony.UpgradeState.IsUpgradeUnlocked(template) && depony.UpgradeState.IsUpgradeUnlockable(template))
                {
                    return new UpgradeViewData(depony, template);
                }
            }

            return null;
        }
    }
}
