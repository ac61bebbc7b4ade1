/*
 * Holds the state of one placement session: the placeable being placed, the selected cell, the
 * rotation it started with, and a list of cells. Setup must run first, choosing a shop purchase
 * when given a placeable and map editing otherwise. Only a shop purchase builds a PlacementIndex,
 * which UpdatePlacementIndex refreshes around the selected cell and ValidatePlacement consults.
 */
using System.Collections.Generic;
using Alvario.MyPlanetEarth.Grids;
using Alvario.MyPlanetEarth.Grids.Cells;
using Alvario.MyPlanetEarth.Interactables;
using Unity.Mathematics;

namespace Alvario.MyPlanetEarth.Input
{
    public class PlacementContext
    {
        /// <summary>
        /// Size of the cell area around the selected cell that each index refresh covers.
        /// </summary>
        private static readonly int2 INDEX_UPDATE_RANGE = new int2(7, 7);

        public PlacementContextType ContextType { get; private set; }
        public Placeable Placeable { get; set; }
        public List<BaseCell> MultiPlaceableHistory { get; private set; } = new List<BaseCell>();
        public BaseCell SelectedCell { get; set; }
        public PlaceableRotation InitialRotation { get; set;}
        public PlacementIndex PlacementIndex { get; private set; }

        public void Setup(Placeable placeable = null)
        {
            // A null placeable means map editing; otherwise the session is a shop purchase.
            ContextType = placeable == null ? PlacementContextType.EDIT_MAP : PlacementContextType.BUY_FROM_SHOP;

            Placeable = placeable;

            if (Placeable != null)
            {
                // A new index is built only when a placeable is given.
                PlacementIndex = PlacementIndex.Create(Placeable);
            }

            SelectedCell = null;

            // Keeps the placeable's rotation at setup time, or zero degrees when there is none.
            InitialRotation = Placeable != null ? Placeable.Rotation : PlaceableRotation.DEGREE_0;

            MultiPlaceableHistory.Clear();
        }

        public void UpdatePlacementIndex()
        {
            if (Placeable != null)
            {
                // SelectedCell should be set before this call, because the area is taken around
                // it.
                var area = GridUtility.GetCellsInArea(SelectedCell, INDEX_UPDATE_RANGE);

                PlacementIndex.Update(Placeable, area);
            }
        }

        public PlacementValidationResult ValidatePlacement()
        {
            if (PlacementIndex == null)
            {
                // With no index, as when Setup has only ever run without a placeable, every
                // placement counts as valid.
                return PlacementValidationResult.VALID;
            }

            return PlacementIndex.ValidatePlacement(Placeable, SelectedCell);
        }
    }
}
