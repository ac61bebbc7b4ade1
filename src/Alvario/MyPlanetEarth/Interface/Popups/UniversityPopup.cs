/*
 * Opens the university popup on the tab matching a technology's category and highlights that
 * technology there; a null template does nothing.
 */
using TMPro;

using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interface.Popups.Helper;
using Alvario.MyPlanetEarth.Manager;

using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class UniversityPopup : BuildingPopup
    {
        public void HighlightTechnology(TechnologiesTemplate template)
        {
            if (template == null)
            {
                return;
            }

            foreach (var tab in _pageTabGroup.Tabs)
            {
                if (tab is UniversityPageTab universityPageTab && universityPageTab.Category == template.Category)
                {
                    // Each tab with a matching category is selected in turn, and the callback gets
                    // that tab's content page as a TechnologyContentPage to highlight the upgrade
                    // on.
                    _pageTabGroup.SelectTab<TechnologyContentPage>(tab, x =>
                    {
                        x.HighlightUpgrade(template);
                    });
                }
            }
        }
    }
}
