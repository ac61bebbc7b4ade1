/*
 * Tracks which grid cell lies under the mouse and turns that cell into a readable text summary.
 * Update must be called regularly. It casts a ray from the game camera through the mouse position
 * against the Ground layer, up to 1000 units. It maps the hit point to a cell and raises
 * OnTargetChanged only when that cell differs from the stored one. GetTargetedCellInfo reads the
 * stored cell and lists its position, placed object, origin cell, map resource and layers.
 */
using System;
using Alvario.MyPlanetEarth.Environment.World;
using Alvario.MyPlanetEarth.Grids;
using Alvario.MyPlanetEarth.Grids.Cells;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Manager;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Console
{
    public class DeveloperStatisticsCellInfo
    {
        public event Action OnTargetChanged;

        private BaseCell _targetedCell;

        public void Update()
        {
            if (Physics.Raycast(GameManager.Instance.Camera.ScreenPointToRay(UnityEngine.Input.mousePosition), out RaycastHit hit, 1000, LayerMask.GetMask("Ground")))
            {
                var hitCell = BaseGrid.Instance.GetCell(hit.point, false);
                // Cells are compared by reference, so moving the mouse within the same cell raises
                // nothing.
                if (hitCell != _targetedCell)
                {
                    _targetedCell = hitCell;
                    OnTargetChanged?.Invoke();
                }
            }
            else
            {
                // Missing the ground clears the target without raising OnTargetChanged, so
                // listeners only learn of it on their next read.
                _targetedCell = null;
            }
        }

        public string GetTargetedCellInfo()
        {
            if (_targetedCell == null) return "<none>";

            Placeable placeable = _targetedCell.Placeable != null ? _targetedCell.Placeable.GetComponent<Placeable>() : null;
            MapResource mapResource = _targetedCell.Placeable != null ? _targetedCell.Placeable.GetComponent<MapResource>() : null;
            string result = $"\n* Grid Position: {MakeCellPositionText(_targetedCell.WorldPosition)}" +
                            $"\n* Placed Object: {(_targetedCell.Placeable != null ? _targetedCell.Placeable.name : "<none>")}" +
                            $"\n* Origin Cell: {(placeable != null ? MakeCellPositionText(placeable.OriginCell.GridPosition) : "<none>")}" +
                            $"\n* Map Resource: {(mapResource != null ? mapResource.MapResourceType.ToString() : "<none>")}" +
                            $"\n* Cell Layer: \n{MakeCellLayersText(_targetedCell.CellLayer)}";

            return result;
        }

        private string MakeCellPositionText(Vector3 position)
        {
            // World units are divided by 10 and truncated toward zero, e.g. x 37.5 and z 12 give
            // "3/1", while x -5 also gives 0.
            int x = (int)(position.x / 10f);
            int y = (int)(position.z / 10f);
            return x + "/" + y;
        }

        private string MakeCellPositionText(Unity.Mathematics.int2 position)
        {
            return position.x + "/" + position.y;
        }

        private string MakeCellLayersText(CellLayerType layers)
        {
            string result = "";

            // If the enum text holds comma-separated names, each becomes its own tab-indented
            // bullet line, and every name after the first keeps its leading space.
            foreach (string layer in _targetedCell.CellLayer.ToString().Split(','))
                result += "\t* " + layer + "\n";

            return result;
        }
    }
}
