/*
 * Caches the grid positions where a given placeable could go, so placement code can test a
 * position with a set lookup. Create checks every cell once. Update re-checks only a given area,
 * adding cells that pass and removing cells that fail, so the set stays current after a local
 * change.
 */
using System.Collections.Generic;
using Alvario.MyPlanetEarth.Grids.Cells;
using Alvario.MyPlanetEarth.Interactables;
using Unity.Mathematics;

namespace Alvario.MyPlanetEarth.Grids
{
    public class PlacementIndex
    {
        private readonly HashSet<int2> _validCells = new HashSet<int2>();

        public HashSet<int2> ValidCells => _validCells;

        public static PlacementIndex Create(Placeable placeable)
        {
            var index = new PlacementIndex();
            // Copies the cell values into a list because Update takes a List.
            index.Update(placeable, new List<BaseCell>(BaseGrid.Instance.Cells.Values));
            return index;
        }

        public void Update(Placeable placeable, List<BaseCell> area)
        {
            foreach (var cell in area)
            {
                if (cell == null)
                {
                    continue;
                }

                if (ValidatePlacement(placeable, cell) == PlacementValidationResult.VALID)
                {
                    _validCells.Add(cell.GridPosition);
                }
                else
                {
                    _validCells.Remove(cell.GridPosition);
                }
            }
        }

        /// <summary>
        /// Checks the footprint centred on originCell, and the first failing check decides the
        /// result. OUT_OF_GRID wins over WRONG_LAYER, which wins over OCCUPIED.
        /// </summary>
        public PlacementValidationResult ValidatePlacement(Placeable placeable, BaseCell originCell)
        {
            if (originCell == null)
            {
                return PlacementValidationResult.OUT_OF_GRID;
            }

            var cells = GridUtility.GetCellsInArea(originCell, placeable.GridSize);

            // GetCellsInArea leaves out positions outside the grid, so fewer cells than Size means
            // the footprint hangs over the edge. A 2 by 2 footprint at corner (-20,-20) yields
            // only one cell.
            if (cells.Count < placeable.Size)
            {
                return PlacementValidationResult.OUT_OF_GRID;
            }

            foreach (var cell in cells)
            {
                if (cell == null)
                {
                    return PlacementValidationResult.OUT_OF_GRID;
                }

                // The layer must equal PlaceLayer exactly.
                if (cell.CellLayer != placeable.PlaceLayer)
                {
                    return PlacementValidationResult.WRONG_LAYER;
                }

                // A forest patch plants a new forest, so it takes a free cell only (a building replaces a map resource).
                if (!cell.IsCellSettleable(placeable.PlaceLayer) || (placeable is ForestPatch && !cell.IsCellFree()))
                {
                    return PlacementValidationResult.OCCUPIED;
                }
            }

            return PlacementValidationResult.VALID;
        }
    }
}
