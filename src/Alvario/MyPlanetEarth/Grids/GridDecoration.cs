/*
 * Manages the grass patches attached to grid cells. It spawns and destroys patch objects,
 * refreshes the shapes of nearby patches after each change, writes patch positions into the
 * savegame, and updates patch quality when graphics settings change. A cell's GrassPatch field is
 * the only record of grass, so GetGrassCells rescans the whole grid each time. The constructor
 * subscribes to two singleton events, and UnregisterEvents removes them.
 */
using DG.Tweening;
using System.Collections.Generic;
using Unity.Mathematics;
using UnityEngine;
using Alvario.MyPlanetEarth.Environment;
using Alvario.MyPlanetEarth.Grids.Cells;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Savegame;

namespace Alvario.MyPlanetEarth.Grids
{
    public class GridDecoration
    {
        private readonly BaseGrid _grid;
        private readonly GameObject _grassPatchPrefab;

        public GridDecoration(BaseGrid grid, GameObject grassPatchPrefab)
        {
            _grid = grid;
            _grassPatchPrefab = grassPatchPrefab;

            // These subscriptions keep this instance reachable through the singletons until
            // UnregisterEvents runs.
            SavegameManager.Instance.OnSave += Save;
            SettingsManager.Instance.OnGraphicSettingsChanged += OnGraphicsSettingsChanged;
        }

        public void UnregisterEvents()
        {
            SavegameManager.Instance.OnSave -= Save;
            SettingsManager.Instance.OnGraphicSettingsChanged -= OnGraphicsSettingsChanged;
        }

        public void UpdateGrassShapes()
        {
            var grassCells = GetGrassCells();
            grassCells.ForEach(cell => cell.GrassPatch.UpdateShape());
        }

        public void UpdateGrassShapes(BaseCell originCell)
        {
            // Refreshes every patch in the 3×3 area that GridUtility returns for originCell, so
            // neighbouring patches recompute their shapes after this cell gains or loses grass.
            var cells = GridUtility.GetCellsInArea(originCell, new int2(3, 3));

            foreach(var cell in cells)
            {
                if(cell.GrassPatch != null)
                {
                    cell.GrassPatch.UpdateShape();
                }
            }
        }

        public void ClearGrass()
        {
            foreach(var cell in _grid.Cells.Values)
            {
                ClearGrass(cell);
            }
        }

        public void ClearGrass(BaseCell cell)
        {
            if(cell != null && cell.GrassPatch != null)
            {
                // Destroy takes effect at the end of the frame. The field is cleared right away,
                // so the following shape update already treats this cell as bare.
                Object.Destroy(cell.GrassPatch.gameObject);
                cell.GrassPatch = null;

                UpdateGrassShapes(cell);
            }
        }

        public void PlaceGrass(Vector2Int position)
        {
            var cell = _grid.GetCell(new int2(position.x, position.y));
            PlaceGrass(cell);
        }

        public void PlaceGrass(BaseCell cell)
        {
            // Grass only goes on LAND cells without a placeable. A null cell, for example an
            // unknown position from the Vector2Int overload, is ignored.
            if(cell == null || cell.CellLayer != CellLayerType.LAND || cell.Placeable != null)
            {
                return;
            }

            // A cell that already has a patch gets no second one.
            if(cell.GrassPatch != null)
            {
                return;
            }

            var grassPatch = Object.Instantiate(_grassPatchPrefab, _grid.transform)
                .GetComponent<GrassPatch>();

            grassPatch.Setup(cell);
            cell.GrassPatch = grassPatch;

            UpdateGrassShapes(cell);
        }

        public void Save(Savegame.Savegame savegame)
        {
            // Clearing first makes the saved list reflect only the patches that exist now.
            savegame.GrassPatchSavedata.Clear();

            var grassCells = GetGrassCells();
            grassCells.ForEach((cell) => savegame.GrassPatchSavedata.Add(new Vector2Int(cell.GridPosition.x, cell.GridPosition.y)));
        }

        /// <summary>
        /// The settings argument is unused. Every patch re-reads quality through UpdateQuality.
        /// </summary>
        public void OnGraphicsSettingsChanged(SettingsManager.GraphicSettings settings = null)
        {
            var grassCells = GetGrassCells();
            grassCells.ForEach(cell => cell.GrassPatch.UpdateQuality());
        }

        private List<BaseCell> GetGrassCells()
        {
            var grassCells = new List<BaseCell>();

            foreach(var cell in _grid.Cells.Values)
            {
                if(cell.GrassPatch != null)
                {
                    grassCells.Add(cell);
                }
            }

            return grassCells;
        }
    }
}
