/*
 * A management section for a trash burn factory that only sets up an upgrade icon for
 * RECYCLED_ENERGY_UPGRADE_ID with the SHOW_POPUP interaction type. Setup ignores calls with a null
 * view or factory and keeps the earlier state. The section subscribes to nothing, so
 * UnregisterEvents and UpdateUI have no work.
 */
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interactables.Buildings.RecyclingBuildings;
using Alvario.MyPlanetEarth.Interface.Popups.Helper.Upgrades;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.SoundEnums;
using Alvario.MyPlanetEarth.Upgrades;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class TrashBurnManagementSection : ProductViewManagementSection
    {
        [SerializeField] private UpgradeIcon _upgradeIcon;

        private TrashBurnFactory _trashBurnFactory;

        private const int RECYCLED_ENERGY_UPGRADE_ID = 65;

        public void Setup(ProductView productView, TrashBurnFactory trashBurnFactory)
        {
            if (productView == null || trashBurnFactory == null)
            {
                return;
            }

            // _productView is inherited from ProductViewManagementSection.
            _productView = productView;
            _trashBurnFactory = trashBurnFactory;
            
            SetupUpgradeIcon();
        }


        private void SetupUpgradeIcon()
        {
            var data = new UpgradeViewData(_trashBurnFactory, UpgradesTemplate.GetConfig(RECYCLED_ENERGY_UPGRADE_ID));
            _upgradeIcon.Setup(data, UpgradeIcon.InteractionType.SHOW_POPUP);
        }


        /// <summary>
        /// No subscriptions are made here, so there is nothing to release.
        /// </summary>
        public override void UnregisterEvents()
        {
        }

        public override void UpdateUI(Process process = null)
        {
        }
        
    }
}
