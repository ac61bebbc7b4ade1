/*
 * Holds the editable state of a level grid. Cell layer types live in a position-keyed dictionary
 * copied from a DefaultGrid, while cell property types are read and written directly in the
 * scenario's GridSettings list. Layer edits stay local until ToDefaultGrid builds a fresh
 * DefaultGrid, but property edits change the passed-in scenario at once. Positions are int2 here
 * and Vector2Int in the stored data, converted component by component.
 */
using System.Collections.Generic;
using Unity.Mathematics;
using UnityEngine;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Grids;
using Alvario.MyPlanetEarth.Grids.Cells;

namespace Alvario.MyPlanetEarth.IngameLevelEditor
{
    public class GridEditContext
    {
        private readonly ScenariosTemplate _currentScenario;
        private readonly Dictionary<int2, CellLayerType> _defaultGrid = new();

        public GridEditContext(DefaultGrid defaultGrid, ScenariosTemplate currentScenario)
        {
            SetupDefaultGrid(defaultGrid);
            _currentScenario = currentScenario;
        }

        /// <summary>
        /// Inserts or overwrites. Storing FORBIDDEN keeps an explicit entry, which ToDefaultGrid
        /// will then write out, unlike forbidden cells dropped at load.
        /// </summary>
        public void SetLayerType(int2 gridPosition, CellLayerType layerType)
        {
            if (!_defaultGrid.ContainsKey(gridPosition))
            {
                _defaultGrid.Add(gridPosition, layerType);
            }
            else
            {
                _defaultGrid[gridPosition] = layerType;
            }
        }

        /// <summary>
        /// A position with no entry reads as FORBIDDEN, which matches SetupDefaultGrid leaving
        /// forbidden cells out of the dictionary.
        /// </summary>
        public CellLayerType GetLayerType(int2 gridPosition)
        {
            return _defaultGrid.ContainsKey(gridPosition) ? _defaultGrid[gridPosition] : CellLayerType.FORBIDDEN;
        }

        /// <summary>
        /// Creates GridSettings on first use, then updates the first entry at this position in
        /// place or appends a new one, so each position normally holds one entry.
        /// </summary>
        public void SetPropertyType(int2 gridPosition, CellPropertyType propertyType)
        {
            if (_currentScenario.GridSettings == null)
            {
                _currentScenario.GridSettings = new GridSettings();
            }

            foreach (var cell in _currentScenario.GridSettings.cells)
            {
                if (cell.gridPosition.x == gridPosition.x && cell.gridPosition.y == gridPosition.y)
                {
                    cell.propertyType = propertyType;
                    return;
                }
            }

            CellPropertyInfo newEntry = new()
            {
                gridPosition = new Vector2Int(gridPosition.x, gridPosition.y),
                propertyType = propertyType
            };

            _currentScenario.GridSettings.cells.Add(newEntry);
        }

        public CellPropertyType GetPropertyType(int2 gridPosition)
        {
            if (_currentScenario.GridSettings == null)
            {
                return CellPropertyType.NEUTRAL;
            }

            foreach (var cell in _currentScenario.GridSettings.cells)
            {
                if (cell.gridPosition.x == gridPosition.x && cell.gridPosition.y == gridPosition.y)
                {
                    return cell.propertyType;
                }
            }

            return CellPropertyType.NEUTRAL;
        }

        /// <summary>
        /// Counts only stored entries. With (0,0) stored as NEUTRAL and (1,0) never set, NEUTRAL
        /// yields 1, although GetPropertyType reports NEUTRAL for both.
        /// </summary>
        public int GetPropertyCount(CellPropertyType propertyType)
        {
            int count = 0;

            if (_currentScenario.GridSettings == null)
            {
                return count;
            }

            foreach (var cell in _currentScenario.GridSettings.cells)
            {
                if (cell.propertyType == propertyType)
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// Cells come out in dictionary enumeration order, which may differ from the order they
        /// were loaded in.
        /// </summary>
        public DefaultGrid ToDefaultGrid()
        {
            DefaultGrid defaultGrid = new();
            foreach (var cell in _defaultGrid)
            {
                CellLayerInfo layerInfo = new()
                {
                    gridPosition = new Vector2Int(cell.Key.x, cell.Key.y),
                    layerType = cell.Value
                };

                defaultGrid.cells.Add(layerInfo);
            }

            return defaultGrid;
        }

        private void SetupDefaultGrid(DefaultGrid defaultGrid)
        {
            foreach (var cell in defaultGrid.cells)
            {
                // Forbidden cells are not stored, so GetLayerType reports them through their
                // absence.
                if (cell.layerType == CellLayerType.FORBIDDEN)
                {
                    continue;
                }

                int2 gridPosition = new(cell.gridPosition.x, cell.gridPosition.y);

                // Add throws if the input holds two non-forbidden cells at the same position.
                _defaultGrid.Add(gridPosition, cell.layerType);
            }
        }
    }
}
