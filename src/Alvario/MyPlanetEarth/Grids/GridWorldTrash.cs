/*
 * Places, empties and clears trash containers on the grid, and keeps a list of the containers it
 * placed. Distribute passes trash to a TrashCycle only while the current scenario has its trash
 * cycle active. New containers go on a random free land cell, while saved ones return to their
 * saved cell.
 */
using System.Collections.Generic;
using UnityEngine;
using Alvario.MyPlanetEarth.Grids.Cells;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Savegame;

namespace Alvario.MyPlanetEarth.Grids
{
    public class GridWorldTrash
    {
        private readonly BaseGrid _grid;
        private readonly Dictionary<WorldTrashContainer.ContainerType, WorldTrashContainer> _containerPrefabs;
        private readonly TrashCycle _trashCycle;

        public List<WorldTrashContainer> ContainerList { get; } = new List<WorldTrashContainer>();

        public GridWorldTrash(BaseGrid grid, Dictionary<WorldTrashContainer.ContainerType, WorldTrashContainer> containerPrefabs)
        {
            _grid = grid;
            _containerPrefabs = containerPrefabs;
            _trashCycle = new TrashCycle(this);
        }

        public void Distribute(float trash)
        {
            if (!GameManager.Instance.CurrentScenario.TrashCycleActive)
            {
                return;
            }

            _trashCycle.Distribute(trash);
        }

        public bool PlaceContainer(float trash)
        {
            // Returns false when no free land cell is left. Otherwise the container type is an
            // index chosen uniformly among the prefab entries and cast to the type.
            var cell = _grid.GetRandomFreeLandCell();

            if (cell == null)
            {
                return false;
            }

            var type = (WorldTrashContainer.ContainerType)Random.Range(0, _containerPrefabs.Count);
            Place(_containerPrefabs[type], cell, trash);
            return true;
        }

        public void PlaceContainer(TrashSavedata savedata)
        {
            var cell = _grid.GetCell(savedata.cellPosition);

            // A saved container whose cell is missing or already taken is dropped, not moved.
            if (cell == null || !cell.IsCellFree())
            {
                return;
            }

            Place(_containerPrefabs[savedata.type], cell, savedata.load);
        }

        public void EmptyContainer()
        {
            ContainerList.ForEach(container => container.Empty());
        }

        public void ClearContainer()
        {
            // Iterates backwards so that RemoveAt does not shift entries still to be visited.
            for (int i = ContainerList.Count - 1; i >= 0; i--)
            {
                var container = ContainerList[i];

                // An entry is forgotten when its object is destroyed or its cell now holds
                // something else. An empty container still in place is unplaced before it is
                // removed.
                if (container == null || container.Cell.Placeable != container.gameObject)
                {
                    ContainerList.RemoveAt(i);
                }
                else if (container.IsEmpty())
                {
                    container.Unplace();
                    ContainerList.RemoveAt(i);
                }
            }
        }

        private void Place(WorldTrashContainer prefab, BaseCell cell, float load)
        {
            // Each container is instantiated under the grid and settled on the cell before Setup
            // receives its load; only then is it tracked.
            var container = Object.Instantiate(prefab, _grid.transform);

            container.Settle(cell);
            container.Setup(load, cell);

            ContainerList.Add(container);
        }
    }
}
