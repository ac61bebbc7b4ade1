/*
 * Adds HighlightGlobalUpgrade to the building popup. It selects the GlobalUpgradesContentPage tab
 * of _pageTabGroup and passes the template to that page's HighlightUpgrade in the SelectTab
 * callback.
 */
using TMPro;

using JaldaVex;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Enums;
using Alvario.MyPlanetEarth.Interface.Popups.Helper;

using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class TownhallPopup : BuildingPopup
    {
        public void HighlightGlobalUpgrade(GlobalUpgradesTemplate template)
        {
            _pageTabGroup.SelectTab<GlobalUpgradesContentPage>(x => 
            {
                x.HighlightUpgrade(template); 
            });
        }
    }
}
