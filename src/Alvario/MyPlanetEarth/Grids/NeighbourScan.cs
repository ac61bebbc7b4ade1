/*
 * Collects the ring of cells just outside a placeable's footprint. It walks four sides from a
 * corner into a HashSet of positions, and then keeps only the positions that BaseGrid.Instance
 * resolves to cells. HasRoadNeighbour uses this ring to test whether any adjacent cell holds a
 * Road.
 */
using System.Collections.Generic;
using System.Linq;
using Unity.Mathematics;
using Alvario.MyPlanetEarth.Grids.Cells;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interactables.Buildings;
using Alvario.MyPlanetEarth.Utility;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Grids
{
    public class NeighbourScan
    {
        public static List<BaseCell> Perform(Placeable placeable, int2 origin)
        {
            // A null placeable yields an empty ring.
            if (placeable == null)
            {
                return new List<BaseCell>();
            }

            // Example: GridSize (3,3) at origin (10,10). HalfSize is (2,2), so the corner is
            // (8,8), and the first side adds (8,8) to (8,12), five cells, because each range spans
            // size+2.
            var workingOrigin = origin - HalfSize(placeable.GridSize);
            var horizontalRange = Enumerable.Range(0, placeable.GridSize.y + 2);
            var verticalRange = Enumerable.Range(0, placeable.GridSize.x + 2);

            // Find all surrouning cells in a clockwise manner

            var outerCells = new HashSet<int2>();

            foreach (var distance in horizontalRange)
            {
                outerCells.Add(workingOrigin + new int2(0, distance));
            }

            // Each later side starts from outerCells.Top() and steps +x, then −y, then −x. The
            // HashSet drops positions that two sides share.
            workingOrigin = outerCells.Top();

            foreach (var distance in verticalRange)
            {
                outerCells.Add(workingOrigin + new int2(distance, 0));
            }

            workingOrigin = outerCells.Top();

            foreach (var distance in horizontalRange)
            {
                outerCells.Add(workingOrigin + new int2(0, -distance));
            }
            
            workingOrigin = outerCells.Top();

            foreach (var distance in verticalRange)
            {
                outerCells.Add(workingOrigin + new int2(-distance, 0));
            }

            var cells = new List<BaseCell>();

            // Positions off the grid are dropped, so a ring at the grid edge has fewer cells.
            foreach (var position in outerCells)
            {
                var cell = BaseGrid.Instance.GetCell(position);
                if (cell != null)
                {
                    cells.Add(cell);
                }
            }

            return cells;
        }

        /// <summary>
        /// Stops at the first ring cell that holds a Road.
        /// </summary>
        public static bool HasRoadNeighbour(Placeable placeable, int2 origin)
        {
            var neighbours = Perform(placeable, origin);

            foreach (var cell in neighbours)
            {
                if (cell.HasPlaceable<Road>())
                {
                    return true;
                }
            }

            return false;
        }

        public static bool HasRoadNeighbour(Placeable placeable)
        {
            // A placeable that has not been placed yet, or is null, counts as having no road
            // neighbour.
            if (placeable == null || placeable.OriginCell == null)
            {
                return false;
            }

            return HasRoadNeighbour(placeable, placeable.OriginCell.GridPosition);
        }

        /// <summary>
        /// Per axis this is floor(size/2)+1, for example size 3 gives 2 and size 4 gives 3.
        /// </summary>
        private static int2 HalfSize(int2 size)
        {
            return new int2(
                Mathf.FloorToInt(size.x * 0.5f) + 1, 
                Mathf.FloorToInt(size.y * 0.5f) + 1
            );
        }
    }
}
