/*
 * Suggests which cell a placement should start on or move to next. The first cell is the valid
 * cell nearest to where the camera's forward ray meets the ground plane. When placing repeatedly,
 * the last two picks give a direction, and the next footprint along it is used if it is still
 * valid. Otherwise the valid cell nearest the last pick is used.
 */
using System;
using Alvario.MyPlanetEarth.Grids;
using Alvario.MyPlanetEarth.Grids.Cells;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Manager;
using Unity.Mathematics;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Input
{
    public static class PlacementPrediction
    {
        public static BaseCell InitialPlacementCell(PlacementIndex index, Placeable placeable)
        {
            Vector3 focus = GetViewFocus();

            // When no valid cell exists, this falls back to the cell under the focus point,
            // clamped to the grid.
            return GetClosestValidCell(index, focus) ?? BaseGrid.Instance.GetCell(focus);
        }

        public static BaseCell NextMultiplaceableCell(PlacementContext context)
        {
            BaseCell lastCell = context.SelectedCell;
            PlacementIndex index = context.PlacementIndex;

            if (lastCell == null || index == null)
            {
                // Without a selection or an index, the last cell comes back unchanged, which may
                // be null.
                return lastCell;
            }

            var history = context.MultiPlaceableHistory;

            if (history.Count >= 2)
            {
                int2 from = history[history.Count - 2].GridPosition;
                int2 to = history[history.Count - 1].GridPosition;
                int2 size = context.Placeable.GridSize;
                // Steps one footprint further along the last move: from (0,0) to (2,0) with size
                // (2,2) gives (4,0). Math.Sign keeps the step at one footprint however long the
                // last move was.
                int2 next = new int2(to.x + Math.Sign(to.x - from.x) * size.x, to.y + Math.Sign(to.y - from.y) * size.y);

                if (index.ValidCells.Contains(next))
                {
                    return BaseGrid.Instance.GetCell(next);
                }
            }

            return GetClosestValidCell(index, lastCell.WorldPosition) ?? lastCell;
        }

        /// <summary>
        /// Scans every valid position linearly and compares squared distance on x and z only, so
        /// height is ignored and no square root is needed.
        /// </summary>
        private static BaseCell GetClosestValidCell(PlacementIndex index, Vector3 position)
        {
            BaseCell closest = null;
            float closestDistance = float.MaxValue;

            foreach (int2 gridPosition in index.ValidCells)
            {
                BaseCell cell = BaseGrid.Instance.GetCell(gridPosition);

                if (cell == null)
                {
                    continue;
                }

                Vector3 offset = cell.WorldPosition - position;
                float distance = offset.x * offset.x + offset.z * offset.z;

                if (distance < closestDistance)
                {
                    closest = cell;
                    closestDistance = distance;
                }
            }

            return closest;
        }

        /// <summary>
        /// Intersects the camera's forward ray with the plane y = 0. A camera at (0, 50, -50)
        /// looking down at 45 degrees has direction (0, -0.707, 0.707), and t = 50 / 0.707 ≈ 70.7,
        /// which gives the focus (0, 0, 0).
        /// </summary>
        private static Vector3 GetViewFocus()
        {
            Transform cameraTransform = GameManager.Instance.Camera.transform;
            Vector3 origin = cameraTransform.position;
            Vector3 direction = cameraTransform.rotation * Vector3.forward;

            // A level or upward ray never reaches the ground, so the point below the camera is
            // used instead; the -0.01 margin also avoids dividing by a y near zero.
            if (direction.y > -0.01f)
            {
                return new Vector3(origin.x, 0, origin.z);
            }

            return origin + direction * (-origin.y / direction.y);
        }
    }
}
