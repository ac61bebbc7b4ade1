/*
 * A serializable list of cell property assignments, searched linearly. Positions not in the list
 * count as NEUTRAL.
 */
using System.Collections.Generic;
using Unity.Mathematics;
using UnityEngine;
using Alvario.MyPlanetEarth.Grids.Cells;

namespace Alvario.MyPlanetEarth.Grids
{
    [System.Serializable]
    public class GridSettings
    {
        public List<CellPropertyInfo> cells = new List<CellPropertyInfo>();

        /// <summary>
        /// Compares the stored Vector2Int with the int2 component by component. For duplicate
        /// positions the first entry wins, and each call scans the whole list.
        /// </summary>
        public CellPropertyType GetCellProperty(int2 gridPosition)
        {
            foreach (var cell in cells)
            {
                if (cell.gridPosition.x == gridPosition.x && cell.gridPosition.y == gridPosition.y)
                {
                    return cell.propertyType;
                }
            }

            return CellPropertyType.NEUTRAL;
        }
    }

    [System.Serializable]
    public class CellPropertyInfo
    {
        public Vector2Int gridPosition;
        public CellPropertyType propertyType;
    }
}
