/*
 * Developer-console tab showing the current scenario's name, id and category, its ecology, economy
 * and social scores against their maxima, and trash figures from the game values and the world
 * grid. SetupTab writes the fixed rows, caches the maxima and then calls UpdateTab, which rewrites
 * the changing rows. Both return early while no scenario is loaded. Rows are keyed by the label
 * constants through the base class, which creates a row the first time a label is used.
 */
using UnityEngine;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Console
{
    public class DeveloperStatisticsScenarioTab : DeveloperStatisticsTab
    {

        /// <summary>
        /// Each constant is both the dictionary key and the visible label; a leading newline puts a
        /// blank line above that row, since the row text starts with the key.
        /// </summary>
        public const string STATISTICS_SCENARIO_NAME = "Name";
        public const string STATISTICS_SCENARIO_ID = "ID";
        public const string STATISTICS_SCENARIO_CATEGORY = "Category";
        public const string STATISTICS_SCENARIO_ECOLOGY = "\nEcology";
        public const string STATISTICS_SCENARIO_ECONOMY = "Economy";
        public const string STATISTICS_SCENARIO_SOCIAL = "Social";
        public const string STATISTICS_TRASH_INCREASE_RATE = "\nTrash Increase Rate";
        public const string STATISTICS_TRASH_RECYCLING_RATE = "Trash Recycling Rate";
        public const string STATISTICS_TOTAL_TRASH = "Total Trash";
        public const string STATISTICS_WORLD_TRASH = "\nWorld Trash";
        public const string STATISTICS_WORLD_TRASH_CONTAINERS = "World Trash Containers";
        public const string STATISTICS_DISPOSED_TRASH = "Disposed Trash";
        public const string STATISTICS_FUEL_TRASH = "Fuel Trash";
        public const string STATISTICS_NUCLEAR_TRASH = "\nNuclear Trash";

        /// <summary>
        /// Only SetupTab reads these maxima, so a changed scenario needs SetupTab again to show its
        /// new maxima.
        /// </summary>
        private float _maxEcology;
        private float _maxEconomy;
        private float _maxSocial;

        public DeveloperStatisticsScenarioTab(GameObject content) : base(content) { }

        public override void SetupTab()
        {
            if(GameManager.Instance.CurrentScenario == null)
            {
                return;
            }

            var scenario = GameManager.Instance.CurrentScenario;

            UpdateStatisticsEntry(STATISTICS_SCENARIO_NAME, scenario.ScenarioName);
            UpdateStatisticsEntry(STATISTICS_SCENARIO_ID, scenario.Id.ToString());
            UpdateStatisticsEntry(STATISTICS_SCENARIO_CATEGORY, scenario.CategoryID.ToString());

            _maxEcology = scenario.MaxEcology;
            _maxEconomy = scenario.MaxEconomy;
            _maxSocial = scenario.MaxSocial;

            // Fills the dynamic rows immediately so they exist from the first display.
            UpdateTab();
        }

        public override void UpdateTab()
        {
            if (GameManager.Instance.CurrentScenario == null)
            {
                return;
            }

            UpdateStatisticsEntry(STATISTICS_SCENARIO_ECOLOGY, MakeEcologyText());
            UpdateStatisticsEntry(STATISTICS_SCENARIO_ECONOMY, MakeEconomyText());
            UpdateStatisticsEntry(STATISTICS_SCENARIO_SOCIAL, MakeSocialText());

            // The ":0.00" format gives two decimals; rates are shown in litres per second.
            UpdateStatisticsEntry(STATISTICS_TRASH_INCREASE_RATE, $"{GameManager.Instance.GameValues.TrashIncreaseRate.GetValue():0.00}L/s");
            UpdateStatisticsEntry(STATISTICS_TRASH_RECYCLING_RATE, $"{GameManager.Instance.GameValues.TrashRecycleRate.GetValue():0.00}L/s");
            UpdateStatisticsEntry(STATISTICS_TOTAL_TRASH, MakeTotalTrashText());

            UpdateStatisticsEntry(STATISTICS_WORLD_TRASH, $"{GameManager.Instance.GameValues.WorldTrash.GetValue():0.00}L");
            // Shows how many containers the grid's world trash holds, not their volume.
            UpdateStatisticsEntry(STATISTICS_WORLD_TRASH_CONTAINERS, $"{Grids.BaseGrid.Instance.WorldTrash.ContainerList.Count}");

            UpdateStatisticsEntry(STATISTICS_DISPOSED_TRASH, MakeDisposedTrashText());

            UpdateStatisticsEntry(STATISTICS_FUEL_TRASH, MakeFuelTrashText());

            UpdateStatisticsEntry(STATISTICS_NUCLEAR_TRASH, MakeNuclearTrashText());
        }

        private string MakeEcologyText()
        {
            return $"{GameManager.Instance.Ecology} / {_maxEcology}";
        }

        private string MakeEconomyText()
        {
            return $"{GameManager.Instance.Economy} / {_maxEconomy}";
        }

        private string MakeSocialText()
        {
            return $"{GameManager.Instance.Social} / {_maxSocial}";
        }

        private string MakeDisposedTrashText()
        {
            // Shown as the current amount over the capacity, both in litres.
            return $"{GameManager.Instance.GameValues.DisposedTrash.Value:0.00}L / {GameManager.Instance.GameValues.DisposedTrashCapacity.GetValue():0.00}L";
        }

        private string MakeFuelTrashText()
        {
            return $"{GameManager.Instance.GameValues.FuelTrash.Value:0.00}L / {GameManager.Instance.GameValues.FuelTrashCapacity.GetValue():0.00}L";
        }

        private string MakeTotalTrashText()
        {
            GameValues values = GameManager.Instance.GameValues;

            // A positive difference means trash is growing; for example, increase 3.5 and recycle
            // 5 give -1.5.
            float increaseRecycleDiff = values.TrashIncreaseRate.GetValue() - values.TrashRecycleRate.GetValue();

            // A zero difference is shown with "+".
            string increaseRecycleSign = increaseRecycleDiff >= 0 ? "+" : "-";

            // The format "0.00L/s" copies "L/s" literally, so the example gives "-1.50L/s" after
            // the total, such as "12.00L (-1.50L/s)".
            return $"{values.TotalTrash:0.00}L ({increaseRecycleSign}{Mathf.Abs(increaseRecycleDiff):0.00L/s})";
        }

        private string MakeNuclearTrashText()
        {
            GameValues values = GameManager.Instance.GameValues;

            // The increase rate always gets a fixed "+" prefix in front of its number.
            return $"{values.NuclearTrash.Value:0.00}L / {values.NuclearTrashCapacity.GetValue():0.00}L (+{values.NuclearTrashIncreaseRate.GetValue():0.00}L/s)";
        }
    }
}
