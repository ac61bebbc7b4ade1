/*
 * Townhall that cannot be deleted and opens its own popup. When placed while the in-game level
 * editor is active, it loads the Road prefab. Once that load is done, it settles a road on every
 * intercardinal neighbour cell that accepts land settlement.
 */
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Grids;
using Alvario.MyPlanetEarth.Grids.Cells;
using Alvario.MyPlanetEarth.IngameLevelEditor;
using Alvario.MyPlanetEarth.Interface.Popups;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Interactables.Buildings.SocialBuildings
{
    public class Townhall : SocialBuilding
    {
        public override void Settle(BaseCell originCell)
        {
            base.Settle(originCell);

            // Outside the editor, no roads are placed automatically.
            if (IngameLevelEditorManager.Instance.InEditor)
            {
                PlaceInitialRoads();
            }
        }

        public override bool IsDeletable() => false;

        public override PopupLoadOperation ShowUI()
        {
            return PopupManager.Instance.ShowPopup<TownhallPopup>(this);
        }

        private void PlaceInitialRoads()
        {
            var road = BuildingManager.LoadBuilding(BuildingsTemplate.GetBuildingsTemplateByName("Road"));
            road.OnDone += (prefab) =>
            {
                // Runs in the load callback, so the roads appear only after Settle has returned.
                foreach (var neighbourCell in GridUtility.GetNeighbourCells(this, NeighbourSearchType.INTERCARDINAL))
                {
                    if (neighbourCell.IsCellSettleable(CellLayerType.LAND))
                    {
                        (BuildingManager.InstantiatePlaceable(prefab.Asset) as Road).Settle(neighbourCell);
                    }
                }
            };
        }
    }
}
