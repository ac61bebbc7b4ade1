/*
 * Shows this tab only when the building passed as the first tab argument has at least one upgrade
 * configured for its template, and otherwise deactivates the tab's object.
 */
using System.Linq;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    using Configuration.Templates;
    using Interactables;

    public class BuildingUpgradePageTab : PageTab
    {
        public override void Setup(PageTabGroup group, params object[] arguments)
        {
            var building = BasePopup.GetArgument<Building>(arguments, 0);
            if (UpgradesTemplate.GetBuildingUpgrades(building.Template).Any())
            {
                base.Setup(group);
            }
            else
            {
                // A hidden tab never reaches the base Setup, so it adds no click listener and
                // clicking cannot select it.
                gameObject.SetActive(false);
            }
        }
    }
}
