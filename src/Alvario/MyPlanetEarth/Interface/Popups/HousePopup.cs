/*
 * Extends the building popup for houses. When an upgrade is unlocked, the house applies it, and
 * the popup sets itself up again with the upgraded building. The event subscription is removed on
 * destroy.
 */
using Alvario.MyPlanetEarth.Interactables;

namespace Alvario.MyPlanetEarth.Interface.Popups {
	public class HousePopup : BuildingPopup {
		protected override void Setup(params object[] arguments) {
			base.Setup(arguments);

			_building.UpgradeState.OnUnlockUpgrade += UpdateTemplate;
		}

		protected override void OnDestroy() {
			base.OnDestroy();
			_building.UpgradeState.OnUnlockUpgrade -= UpdateTemplate;
		}

		private void UpdateTemplate(Configuration.Templates.UpgradesTemplate template) {
			if (_building is House house) {
				house.HandleUpgrade(template, OnHouseUpgrade);
			}
		}

		private void OnHouseUpgrade(Building upgradedBuilding) {
			// Runs setup again with the upgraded building as the only argument, so the popup shows
			// the new building.
			Setup(upgradedBuilding);
		}
	}
}
