/*
 * Product version of the producible panel that also lists the product's ingredients and shows the
 * production countdown of the popup's building. The displayer is read as a ProductDisplayer and
 * the popup's building as a ProductionBuilding; both casts throw if the types differ. While a
 * production process exists, UpdateTimerText is subscribed to its tick, and OnDestroy removes that
 * subscription.
 */
using TMPro;
using JaldaVex;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interactables.Buildings.ProductionBuildings;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interface.Popups.Helper.ItemDisplayer;
using Alvario.MyPlanetEarth.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper
{
    public class ProductInfoArea : ProduceableInfoArea
    {
        #region Inspector Fields
        [Header("ProductInfoArea References")]
        [SerializeField]
        private Transform ingrediantsContent;
        #endregion

        #region Properties
        /// <summary>
        /// Hides the base ItemDisplayer with a cast, which works only after base.Setup has stored
        /// the displayer.
        /// </summary>
        public ProductDisplayer ItemDisplayer => (ProductDisplayer)base.ItemDisplayer;
        #endregion

        #region Methods
        protected virtual void OnDestroy()
        {
            var building = (ProductionBuilding)ItemDisplayer.Popup.Building;
            if (building.ProductionProcess != null)
            {
                building.ProductionProcess.OnTick -= UpdateTimerText;
            }
        }

        public override void Setup(BaseItemDisplayer productDisplayer, bool isProduced)
        {
            // Base setup must run first so that ItemDisplayer is set before the building is read
            // through it.
            base.Setup(productDisplayer, isProduced);

            var building = (ProductionBuilding)ItemDisplayer.Popup.Building;

            SetupTimer();

            // When the building is already making this product, the timer label is blanked until
            // the next tick writes it.
            if (building.ProductTemplate == ItemDisplayer.Template)
            {
                TimeText.text = "";
            }

            foreach (Transform child in ingrediantsContent)
            {
                // Clears the ingredient rows left by an earlier Setup. Destroy takes effect at the
                // end of the frame.
                Destroy(child.gameObject);
            }

            // The prefab loads asynchronously, so rows appear when the load finishes. One row is
            // built per ingredient entry, and the row receives that entry's Key and Value.
            ResourceManager.Instance.LoadRessource<GameObject>("Interface/Popups/Helper/ItemDisplayers/IngrediantDisplayer.prefab").OnDone += (x) =>
            {
                foreach (var ingrediant in building.GetIngredients(ItemDisplayer.Template))
                {
                    GameObject ingrediantDisplayer = Instantiate(x.Asset);
                    ingrediantDisplayer.transform.SetParent(ingrediantsContent);
                    // SetParent keeps world scale by default, so the local scale is reset to one
                    // after reparenting.
                    ingrediantDisplayer.transform.localScale = Vector3.one;
                    ingrediantDisplayer.GetComponent<IngrediantDisplayer>().Setup(ingrediant.Key, ingrediant.Value);
                }
            };
        }

        private void SetupTimer()
        {
            var building = (ProductionBuilding)ItemDisplayer.Popup.Building;
            if (building.ProductionProcess != null)
            {
                building.ProductionProcess.OnTick += UpdateTimerText;
                // The current value is shown at once rather than waiting for the first tick.
                UpdateTimerText(building.ProductionProcess.CurrentValue);
            }
        }

        protected override void ProductionStarted(StorableTemplate template)
        {
            base.ProductionStarted(template);

            // The running layout is shown only if the building's product is this panel's item,
            // while stopping always restores the start layout.
            if (((ProductionBuilding)ItemDisplayer.Popup.Building).ProductTemplate == ItemDisplayer.Template)
            {
                StartButton.gameObject.SetActive(false);
                StopButton.gameObject.SetActive(true);
                TimeText.gameObject.SetActive(true);
                TimeText.text = "";
            }
        }

        protected override void ProductionStoped(StorableTemplate template = null)
        {
            base.ProductionStoped(template);

            TimeText.gameObject.SetActive(false);
            StopButton.gameObject.SetActive(false);
            StartButton.gameObject.SetActive(true);
        }
        #endregion
    }
}
