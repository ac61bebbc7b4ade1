/*
 * Owns one CellVisualization per grid cell, keyed by grid position and parented under a content
 * transform, and drives them as a group. The whole grid can be shown from live state, a placement
 * index or an editor context. A chosen set can be shown highlighted, or a set can be hovered.
 * _hoverCells remembers the last hovered list, so the next hover or HideGrid unhovers exactly
 * those cells.
 */
using System.Collections.Generic;
using Unity.Mathematics;
using UnityEngine;
using Alvario.MyPlanetEarth.Grids.Cells;
using Alvario.MyPlanetEarth.IngameLevelEditor;

namespace Alvario.MyPlanetEarth.Grids
{
    public class GridDisplay
    {
        private readonly CellVisualization _cellPrefab;
        private readonly Transform _content;
        private List<BaseCell> _hoverCells;

        private readonly Dictionary<int2, CellVisualization> _cellVisualizations
            = new Dictionary<int2, CellVisualization>();

        public GridDisplay(CellVisualization cellPrefab, Transform content)
        {
            _cellPrefab = cellPrefab;
            _content = content;
        }

        public void SetupCell(BaseCell cell)
        {
            if (cell == null)
            {
                return;
            }

            var cellVisualization = Object.Instantiate(_cellPrefab, _content);
            cellVisualization.Setup(cell);

            // Dictionary.Add throws on a repeated position, so each cell may be set up only once.
            _cellVisualizations.Add(cell.GridPosition, cellVisualization);
        }

        /// <summary>
        /// With a null index, every cell shows its actual layer and property.
        /// </summary>
        public void ShowGrid(PlacementIndex index = null)
        {
            _content.gameObject.SetActive(true);
            
            foreach (var visualization in _cellVisualizations.Values)
            {
                visualization.Show(index);
            }
        }

        public void ShowGrid(GridEditContext context)
        {
            // A null context leaves the content and all visualizations unchanged.
            if (context == null)
            {
                return;
            }

            _content.gameObject.SetActive(true);

            foreach (var visualization in _cellVisualizations.Values)
            {
                visualization.Show(context);
            }
        }

        /// <summary>
        /// Cells in the list are shown and hovered, and all others are hidden. The previous
        /// _hoverCells list is replaced without calling UnhoverCells. Hide resets the hover flag of
        /// every cell outside the list. Contains is a linear search, so each visualization scans
        /// the whole list.
        /// </summary>
        public void ShowGrid(List<BaseCell> cells)
        {
            _content.gameObject.SetActive(true);

            foreach (var visualization in _cellVisualizations.Values)
            {
                if (cells.Contains(visualization.Cell))
                {
                    visualization.Show();
                    visualization.Hover = true;
                }
                else
                {
                    visualization.Hide();
                }
            }

            _hoverCells = cells;
        }

        public void HideGrid()
        {
            _content.gameObject.SetActive(false);
            // Clears hover flags so that a later Show does not start at the reduced hover alpha.
            UnhoverCells();
        }

        public void HoverCells(List<BaseCell> cells)
        {
            UnhoverCells();

            foreach (var cell in cells)
            {
                var position = cell.GridPosition;

                // Cells without a visualization are skipped.
                if (_cellVisualizations.ContainsKey(position))
                {
                    _cellVisualizations[position].Hover = true;
                }
            }

            _hoverCells = cells;
        }
        
        private void UnhoverCells()
        {
            if (_hoverCells == null)
            {
                return;
            }

            foreach (var cell in _hoverCells)
            {
                var position = cell.GridPosition;

                if (_cellVisualizations.ContainsKey(position))
                {
                    _cellVisualizations[position].Hover = false;
                }
            }

            // Resetting the list makes a repeated unhover a no-op.
            _hoverCells = null;
        }
    }
}
