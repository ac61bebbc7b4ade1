/*
 * A building popup that can switch its tab group to the global upgrades page and highlight a given
 * upgrade there.
 */
using Alvario.MyPlanetEarth.Configuration.Templates;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
	public class CultureCentrumPopup : BuildingPopup
	{
	    public void HighlightGlobalUpgrade(GlobalUpgradesTemplate template)
	    {
            _pageTabGroup.SelectTab<GlobalUpgradesContentPage>(x => { x.HighlightUpgrade(template); });
        }
	}
}
