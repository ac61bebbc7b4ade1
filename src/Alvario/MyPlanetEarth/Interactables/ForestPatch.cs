/*
 * Lets the player buy a forest patch. BuyForestPatch loads the prefab asynchronously, instantiates
 * it and hands it to navigation mode for placement. Settle then deducts the configured build price
 * and places a tree on the chosen cell.
 */
using JaldaVex;
using UnityEngine;
using Alvario.MyPlanetEarth.Configuration;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Grids;
using Alvario.MyPlanetEarth.Grids.Cells;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Interactables
{
    public class ForestPatch : Placeable, ICursorPlaceable
    {
        /// <summary>
        /// Each read searches the building configs for the entry whose lowercased name equals
        /// "forestpatch".
        /// </summary>
        public static BuildingsTemplate Template => Config.Instance.GetConfigs<RessourceBuildingTemplate>((int)Config.ConfigType.BUILDING).Find(x => x.Name.ToLower() == "forestpatch");

        public static void BuyForestPatch()
        {
            // The instance is created only in the load callback, after the asset is ready.
            ResourceManager.Instance.LoadRessource<GameObject>("Buildings/Helper/ForestPatch.prefab").OnDone += x =>
            {
                var forestPatch = Instantiate(x.Asset).GetComponent<ForestPatch>();
                InputModeManager.Instance.StartNavigationMode(forestPatch);
            };
        }

        public bool CheckCurrency()
        {
            return GameManager.Instance.Money >= Template.BuildPrice;
        }

        public override void Settle(BaseCell cell)
        {
            // Settle deducts the price and asks the grid resources to place a tree on the cell; it
            // does not call base.Settle.
            GameManager.Instance.Money -= Template.BuildPrice;
            BaseGrid.Instance.GridResources.PlaceTree(cell);
        }
    }
}
