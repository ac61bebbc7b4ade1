/*
 * Keeps a farm's animal models in step with production. After settling, it listens for each
 * production start, clears the models in its base and intensive slots, and loads the product's
 * producer prefab. It then places a copy in every base slot, and in every intensive slot only when
 * the intensive upgrade is unlocked.
 */
using UnityEngine;
using UnityEngine.UI;
using JaldaVex;
using Alvario.MyPlanetEarth.Grids.Cells;
using Alvario.MyPlanetEarth.Interface.Popups;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Savegame;
using Alvario.MyPlanetEarth.Upgrades;

namespace Alvario.MyPlanetEarth.Interactables.Buildings.ProductionBuildings
{
    public class AnimalFarm : ProductionBuilding, ISaveable    {
        [Header("AnimalFarm References")]
        [SerializeField] private Transform baseAnimalParent;
        [SerializeField] private Transform intensiveAnimalParent;

        /// <summary>
        /// Views the base savedata as FarmSavedata; the cast throws if the base holds another type.
        /// </summary>
        public new FarmSavedata Savedata { get => (FarmSavedata)base.Savedata; set => base.Savedata = value; }

        public override void Settle(BaseCell originCell)
        {
            base.Settle(originCell);
            ProductionProcess.OnStartProduction += RefreshAnimals;
            // A run already under way raised its start event before this subscription, so the
            // models are refreshed now.
            if (ProductionProcess.IsProducing())
            {
                RefreshAnimals();
            }
        }

        private void RefreshAnimals(Process process = null)
        {
            foreach (Transform child in baseAnimalParent)
            {
                // Only each slot's first child is removed.
                if (child.childCount > 0)
                    Destroy(child.GetChild(0).gameObject);
            }

            foreach (Transform child in intensiveAnimalParent)
            {
                if (child.childCount > 0)
                    Destroy(child.GetChild(0).gameObject);
            }
            // The prefab path comes from the product name, e.g. "Cow" gives
            // Animals/CowProducer.prefab; models appear only once the load reports done.
            ResourceManager.Instance.LoadRessource<GameObject>("Animals/"+ProductTemplate.Name+"Producer.prefab").OnDone += (x) =>
            {
                foreach (Transform child in baseAnimalParent)
                {
                    var animal = Instantiate(x.Asset, child);
                    animal.transform.localPosition = Vector3.zero;
                }

                if (UpgradeState.IsFeatureUnlocked(UpgradeConfigToken.UpgradeTargetToken.INTENSIVE))
                {
                    foreach (Transform child in intensiveAnimalParent)
                    {
                        var animal = Instantiate(x.Asset, child);
                        animal.transform.localPosition = Vector3.zero;
                    }
                }

            };
        }

        public override PopupLoadOperation ShowUI()
        {
            return PopupManager.Instance.ShowPopup<AnimalFarmPopup>(this);
        }
    }
}
