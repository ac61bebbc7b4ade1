/*
 * Tailors the energy resource management section for nuclear buildings. With nuclear power enabled
 * it shows the production button; without it, it shows either a capacity upgrade link or a shop
 * button that highlights a building config. Setup subscribes to nuclear trash capacity changes so
 * the UI refreshes, and UnregisterEvents removes that subscription, so the two calls are paired.
 */
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables.Buildings.EnergyBuildings;
using Alvario.MyPlanetEarth.Interface.Popups.Helper.Upgrades;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Upgrades;
using UnityEngine;
using UnityEngine.UI;
using static Alvario.MyPlanetEarth.Configuration.Templates.RecyclingBuildingsTemplate;
using Process = Alvario.MyPlanetEarth.Manager.Process;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class NuclearEnergyResourceManagementSection : EnergyResourceManagementSection
    {
        /// <summary>
        /// Config id looked up by GetConfig when the shop button is pressed.
        /// </summary>
        private const int ATOMIC_TRASH_DEPONY_BUILDING_ID = 18;

        [SerializeField] private Button _shopButton;
        [SerializeField] private UpgradeIcon _upgradeIcon;

        public override void Setup(ProductView productView, ProductEnergyBuilding building)
        {
            base.Setup(productView, building);

            _shopButton.onClick.AddListener(HandleShopButton);
            GameManager.Instance.GameValues.NuclearTrashCapacity.OnValueChanged += OnCapacityChanged;
        }

        public override void UpdateUI(Process process = null)
        {
            base.UpdateUI(process);

            // The production button and the other two controls are shown in opposite cases of the
            // same check.
            _productionButton.gameObject.SetActive(NuclearTrashCycle.IsNuclearPowerEnabled());
            _shopButton.gameObject.SetActive(!NuclearTrashCycle.IsNuclearPowerEnabled());
            _upgradeIcon.gameObject.SetActive(!NuclearTrashCycle.IsNuclearPowerEnabled());

            // While nuclear power is disabled, this overrides the two previous toggles: if a
            // capacity upgrade is found, the icon is shown and the shop button is hidden, and if
            // none is found, the reverse.
            if (!NuclearTrashCycle.IsNuclearPowerEnabled())
            {
                UpgradeViewData capacityUpgrade = NuclearTrashCycle.FindCapacityUpgrade();
                _upgradeIcon.gameObject.SetActive(capacityUpgrade != null);
                _shopButton.gameObject.SetActive(capacityUpgrade == null);
                _upgradeIcon.Setup(capacityUpgrade, UpgradeIcon.InteractionType.LINK_UPGRADE);
            }
        }

        public override void UnregisterEvents()
        {
            base.UnregisterEvents();
            GameManager.Instance.GameValues.NuclearTrashCapacity.OnValueChanged -= OnCapacityChanged;
        }

        private void HandleShopButton()
        {
            ShopPopup.HighlightShopItem(GetConfig(ATOMIC_TRASH_DEPONY_BUILDING_ID));
        }

        /// <summary>
        /// The new capacity value is ignored; UpdateUI reads the current state through
        /// NuclearTrashCycle.
        /// </summary>
        private void OnCapacityChanged(float value)
        {
            UpdateUI();
        }
    }
}
