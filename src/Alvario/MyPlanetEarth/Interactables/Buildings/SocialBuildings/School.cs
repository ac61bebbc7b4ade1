/*
 * Social building whose only addition to SocialBuilding is opening the school popup from ShowUI.
 */
using Alvario.MyPlanetEarth.Interface.Popups;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Interactables.Buildings.SocialBuildings
{
    public class School : SocialBuilding
    {
        public override PopupLoadOperation ShowUI()
        {
            return PopupManager.Instance.ShowPopup<SchoolPopup>(this);
        }
    }
}
