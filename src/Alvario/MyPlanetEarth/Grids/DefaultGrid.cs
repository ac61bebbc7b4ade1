/*
 * A serializable list of cell positions with their layer types, queried by linear search.
 * Positions not in the list count as FORBIDDEN.
 */
using System.Collections.Generic;
using Unity.Mathematics;
using UnityEngine;
using Alvario.MyPlanetEarth.Grids.Cells;

namespace Alvario.MyPlanetEarth.Grids
{
    [System.Serializable]
    public class DefaultGrid
    {
        public List<CellLayerInfo> cells = new List<CellLayerInfo>();

        /// <summary>
        /// Compares the stored Vector2Int with the int2 component by component. Each call scans the
        /// whole list, and for duplicate positions the first entry wins.
        /// </summary>
        public CellLayerType GetCellLayer(int2 gridPosition)
        {
            foreach (var cell in cells)
            {
                if (cell.gridPosition.x == gridPosition.x && cell.gridPosition.y == gridPosition.y)
                {
                    return cell.layerType;
                }
            }

            return CellLayerType.FORBIDDEN;
        }
    }

    [System.Serializable]
    public class CellLayerInfo
    {
        public Vector2Int gridPosition;
        public CellLayerType layerType;
    }
}
