/*
 * Shows a national park popup whose first category lists four land-use rows, each with a
 * translated label, a count and an ecology impact value. Setup sets the translated header.
 * LoadContent clears the earlier rows, and for category 0 it loads the displayer prefab
 * asynchronously and fills the rows once loading completes. Other category indices only run the
 * base behaviour and leave the row area empty.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using JaldaVex;
using Alvario.MyPlanetEarth.Grids;
using Alvario.MyPlanetEarth.Grids.Cells;
using Alvario.MyPlanetEarth.Interface.Popups.Social.Helper;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class NationalParkPopup : BuildingPopupDeprecated
    {
        [Header("References")]
        [SerializeField] private TextMeshProUGUI headerText = default;
        [SerializeField] private Transform displayerParent = default;

        protected override void Setup(params object[] arguments)
        {
            base.Setup(arguments);

            this.headerText.text = TranslationManager.Instance.GetTranslation("NationalPark");
        }

        protected override void LoadContent(int categoryIndex)
        {
            base.LoadContent(categoryIndex);

            // Existing rows are removed whenever a category loads. Destroy takes effect at the end
            // of the frame, so the old rows still exist for the rest of this frame.
            foreach (Transform child in displayerParent)
            {
                Destroy(child.gameObject);
            }

            if (categoryIndex == 0)
            {
                // The rows are created in the completion callback, so they appear only after the
                // asset load finishes. They are instantiated in the order unused, forest, water,
                // buildings, which is the order they appear under the parent.
                ResourceManager.Instance.LoadRessource<GameObject>("Interface/Popups/Helper/EnvironmentImpactDisplayer.prefab").OnDone += delegate (AssetLoadOperation<GameObject> prefab)
                {
                    var unused = UnityEngine.Object.Instantiate(prefab.Asset, displayerParent).GetComponent<EnvironmentImpactDisplayer>();
                    var forest = Object.Instantiate(prefab.Asset, displayerParent).GetComponent<EnvironmentImpactDisplayer>();
                    var water = Object.Instantiate(prefab.Asset, displayerParent).GetComponent<EnvironmentImpactDisplayer>();
                    var building = Object.Instantiate(prefab.Asset, displayerParent).GetComponent<EnvironmentImpactDisplayer>();

                    unused.Setup(TranslationManager.Instance.GetTranslation("Unused"), GameManager.Instance.GameValues.FreeSpace.GetValue().ToString(), GameManager.Instance.BNEImpacts.UnusedSpaceImpact.ecology);
                    // FindGameObjectsWithTag returns only active objects, so inactive forest
                    // objects are left out of this count.
                    forest.Setup(TranslationManager.Instance.GetTranslation("Forest"), GameObject.FindGameObjectsWithTag("Forest").Length.ToString(), GameManager.Instance.BNEImpacts.ForestImpact.ecology);
                    // Counts water-layer cells that have nothing placed on them. This row always
                    // shows an ecology impact of 0.
                    water.Setup(TranslationManager.Instance.GetTranslation("Water"), BaseGrid.Instance.Cells.Where((x) => x.Value.CellLayer.HasFlag(CellLayerType.WATER) && x.Value.Placeable == null).Count().ToString(), 0f); 
                    // Each building reports its occupied grid area: a 2 by 3 building and a 1 by 1
                    // building give 7.
                    building.Setup(TranslationManager.Instance.GetTranslation("Buildings"), BuildingManager.Instance.GetBuildings().Sum((x) => x.GridSize.x * x.GridSize.y).ToString(), GameManager.Instance.BNEImpacts.BuiltSpaceImpact.ecology);
                    prefab = null;
                };
            }
        }
    }
}
