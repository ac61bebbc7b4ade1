/*
 * Defines what an upgrade popup needs from one upgrade: display data, price, requirements, its
 * effect on impact, state checks, and actions to unlock or deactivate it. The view can then work
 * with upgrades without knowing where they come from. BuildingUpgradeAdapter implements this
 * contract for upgrades that belong to a building.
 */
using System.Collections.Generic;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interface.Popups.Helper;
using Alvario.MyPlanetEarth.Interface.Popups.Helper.Upgrades;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Upgrades;
using static Alvario.MyPlanetEarth.Configuration.Templates.GlobalUpgradesTemplate;
using static Alvario.MyPlanetEarth.Configuration.Templates.TechnologiesTemplate;
using static Alvario.MyPlanetEarth.Configuration.Templates.UpgradesTemplate;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper.Upgrades
{
    public interface IUpgradeViewAdapter {
        int GetDisplayPosition();

        int GetId();

        int GetUpgradeStep();

        string GetDisplayName();

        string GetDescription();

        int GetPrice();

        AbstractTemplate GetTemplate();

        bool IsUpgradeUnlocked();

        bool IsUpgradeLocked();

        /// <summary>
        /// Undoes the subscription made by OnUpgradeUnlocked. Call it when the view closes so the
        /// upgrade source no longer holds the callback.
        /// </summary>
        void UnregisterEvents();

        void OnUpgradeUnlocked(System.Action callback);

        List<int> GetRequiredUpgradeIds();

        void ShowUnlockPopup();

        void DeactivateUpgrade();

        bool IsUpgradeDeactivatable();

        List<UpgradeViewData> GetRequiredUpgrades();
        
        /// <summary>
        /// In BuildingUpgradeAdapter, the Impact returned is the difference the upgrade makes, not
        /// the absolute values after it.
        /// </summary>
        Impact GetImpact();

        bool IsUpgradeUnlockable();

        void UnlockUpgrade();
    }
}
