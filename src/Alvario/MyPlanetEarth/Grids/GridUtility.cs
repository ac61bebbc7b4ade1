/*
 * Runs area and neighbour queries on the grid instance, all centred on a cell. An area of size s
 * starts s/2 cells before its origin on each axis, so odd sizes are centred and even sizes reach
 * one cell further toward the negative side. Positions outside the grid are skipped, so a result
 * can hold fewer cells than the area.
 */
using System.Collections.Generic;
using Unity.Mathematics;
using UnityEngine;
using Alvario.MyPlanetEarth.Grids.Cells;
using Alvario.MyPlanetEarth.Interactables;

namespace Alvario.MyPlanetEarth.Grids
{
    public static class GridUtility
    {
        /// <summary>
        /// A null origin gives an empty list. For example, origin (5,5) with size (3,2) starts at
        /// (4,4) and covers x 4 to 6 and y 4 to 5.
        /// </summary>
        public static List<BaseCell> GetCellsInArea(this BaseCell origin, int2 size)
        {
            var cells = new List<BaseCell>();

            if (origin == null)
            {
                return cells;
            }

            var start = AreaStart(origin.GridPosition, size);

            for (int x = 0; x < size.x; x++)
            {
                for (int y = 0; y < size.y; y++)
                {
                    var cell = BaseGrid.Instance.GetCell(start + new int2(x, y));

                    if (cell != null)
                    {
                        cells.Add(cell);
                    }
                }
            }

            return cells;
        }

        /// <summary>
        /// Keeps the cells of the outer area that share a column or a row with the inner size block
        /// on the same origin, dropping the corner regions to leave a plus shape. With area (5,5),
        /// size (1,1) and origin (0,0), it keeps the cells where x=0 or y=0, which is 9 cells. The
        /// iterator is lazy, so it runs only when enumerated.
        /// </summary>
        public static IEnumerable<BaseCell> GetNonDiagonalCellsInArea(BaseCell origin, int2 area, int2 size)
        {
            var areaCells = GetCellsInArea(origin, area);
            var start = AreaStart(origin.GridPosition, size);
            var end = start + size;

            foreach (var cell in areaCells)
            {
                var position = cell.GridPosition;
                bool inColumns = position.x >= start.x && position.x < end.x;
                bool inRows = position.y >= start.y && position.y < end.y;

                if (inColumns || inRows)
                {
                    yield return cell;
                }
            }
        }

        /// <summary>
        /// Walks the ring one cell outside the placeable's footprint; lazy, and empty for a
        /// placeable that is null or not yet settled.
        /// </summary>
        public static IEnumerable<BaseCell> GetNeighbourCells(Placeable placeable, NeighbourSearchType searchType)
        {
            if (placeable == null || placeable.OriginCell == null)
            {
                yield break;
            }

            var size = placeable.GridSize;
            // A 2 by 2 placeable at (0,0) covers (-1,-1) to (0,0). Its ring runs from (-2,-2) to
            // (1,1), giving 12 cells, or 8 under CARDINAL.
            var start = AreaStart(placeable.OriginCell.GridPosition, size) - new int2(1, 1);
            var end = start + size + new int2(1, 1);

            for (int x = start.x; x <= end.x; x++)
            {
                for (int y = start.y; y <= end.y; y++)
                {
                    bool edgeX = x == start.x || x == end.x;
                    bool edgeY = y == start.y || y == end.y;

                    // Cells on neither an x edge nor a y edge belong to the footprint itself.
                    if (!edgeX && !edgeY)
                    {
                        continue;
                    }

                    // Corner cells touch the footprint only diagonally, so CARDINAL leaves them
                    // out.
                    if (edgeX && edgeY && searchType == NeighbourSearchType.CARDINAL)
                    {
                        continue;
                    }

                    var cell = BaseGrid.Instance.GetCell(new int2(x, y));

                    if (cell != null)
                    {
                        yield return cell;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the mean of the cells' world positions, the centre of a footprint. Cells at x 0
        /// and 10 give x 5. A null or empty list gives Vector3.zero.
        /// </summary>
        public static Vector3 GetPlacementPosition(List<BaseCell> cells)
        {
            if (cells == null || cells.Count == 0)
            {
                return Vector3.zero;
            }

            var sum = Vector3.zero;
            cells.ForEach(cell => sum += cell.WorldPosition);

            return sum / cells.Count;
        }

        private static int2 AreaStart(int2 origin, int2 size)
        {
            return origin - new int2(size.x / 2, size.y / 2);
        }
    }
}
