using System;
using System.Collections.Generic;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper.Upgrades
{
    /*-------------------
        * Interface for adapting UpgradeViewData for display in UpgradeView.
        * The interface should be extended if further information is needed for the UpgradeView
        * struct UpgradeView.
        --------------------*/

    public interface IUpgradeViewAdapter
    {
        int GetId();
        
        int GetUpgradeStep();

        int GetDisplayPosition();

        string GetDisplayName();

        string GetDescription();

        int GetPrice();

        AbstractTemplate GetTemplate();

        bool IsUpgradeUnlocked();

        bool IsUpgradeLocked();

        void OnUpgradeUnlocked(Action callback);

        void UnregisterEvents();

        List<int> GetRequiredUpgradeIds();

        List<UpgradeViewData> GetRequiredUpgrades();

        Impact GetImpact();
        
        void ShowUnlockPopup();
        
        void DeactivateUpgrade();

        bool IsUpgradeDeactivatable();

        bool IsUpgradeUnlockable();

        void UnlockUpgrade();
    }
}
