/*
 * Fills a developer statistics tab with grid data for the current scenario. It sets the grid's
 * dimensions once at setup. On each UpdateTab it counts the cells holding map resources with
 * template ids 4 and 2 and the cells holding roads. It shows the targeted cell's description
 * whenever the shared cell-info object reports a new target. Every count walks all cells of
 * BaseGrid.Instance, and without a current scenario, setup and updates do nothing.
 */
using Alvario.MyPlanetEarth.Environment.World;
using Alvario.MyPlanetEarth.Grids;
using Alvario.MyPlanetEarth.Interactables.Buildings;
using Alvario.MyPlanetEarth.Manager;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Console
{
    public class DeveloperStatisticsGridTab : DeveloperStatisticsTab
    {
        public const string STATISTICS_GRID_DIMENSIONS = "Dimensions";
        public const string STATISTICS_GRID_TARGETED_CELL = "\nTargeted Cell";

        public const string STATISTICS_GRID_FOREST = "Forest Cells";
        public const string STATISTICS_GRID_STONES = "Stone Cells";
        public const string STATISTICS_GRID_STREETS = "Road Cells";

        private DeveloperStatisticsCellInfo _currentCellInfo;

        public DeveloperStatisticsGridTab(GameObject content, DeveloperStatisticsCellInfo currentCellInfo) : base(content)
        {
            _currentCellInfo = currentCellInfo;
        }

        public override void SetupTab()
        {
            if (GameManager.Instance.CurrentScenario == null) return;

            // Subscribed only when a scenario exists; CloseTab's removal is harmless if it never
            // happened, since removing an absent handler from a C# event does nothing.
            _currentCellInfo.OnTargetChanged += UpdateTargetedCellInfo;
            // Dimensions are set once here and are not refreshed by UpdateTab.
            UpdateStatisticsEntry(STATISTICS_GRID_DIMENSIONS, MakeDimensionsText());
            UpdateTab();
        }

        public override void UpdateTab()
        {
            if (GameManager.Instance.CurrentScenario == null) return;

            UpdateStatisticsEntry(STATISTICS_GRID_FOREST, GetMapResourceCount(4).ToString());
            UpdateStatisticsEntry(STATISTICS_GRID_STONES, GetMapResourceCount(2).ToString());
            UpdateStatisticsEntry(STATISTICS_GRID_STREETS, GetRoadCount().ToString());
        }

        public override void CloseTab()
        {
            base.CloseTab();

            _currentCellInfo.OnTargetChanged -= UpdateTargetedCellInfo;
        }

        private void UpdateTargetedCellInfo()
        {
            UpdateStatisticsEntry(STATISTICS_GRID_TARGETED_CELL, _currentCellInfo.GetTargetedCellInfo());
        }

        private string MakeDimensionsText()
        {
            var gridSize = BaseGrid.Instance.GridSize;
            // A grid of size 64 by 48 shows as "64x48".
            return gridSize.x + "x" + gridSize.y;
        }

        private int GetMapResourceCount(int resourceTemplateId)
        {
            int count = 0;

            // Counts cells, not objects: a placeable referenced by several cells is counted once
            // per cell.
            foreach (var cell in BaseGrid.Instance.Cells.Values)
            {
                var placeable = cell.Placeable;
                if (placeable != null)
                {
                    var mapResource = placeable.GetComponent<MapResource>();
                    if (mapResource != null && mapResource.ResourceTemplateId == resourceTemplateId)
                        count++;
                }
            }

            return count;
        }

        private int GetRoadCount()
        {
            int count = 0;

            foreach (var cell in BaseGrid.Instance.Cells.Values)
            {
                var placeable = cell.Placeable;
                // Relies on Unity's object-to-bool conversion, so a missing Road component counts
                // as false.
                if (placeable != null && placeable.GetComponent<Road>())
                    count++;
            }

            return count;
        }
    }
}
