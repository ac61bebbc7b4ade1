/*
 * Social building that opens the culture-centre popup and cannot be deleted; its processing comes
 * from SocialBuilding.
 */
using Alvario.MyPlanetEarth.Interface.Popups;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Interactables.Buildings.SocialBuildings
{
    public class CultureCentrum : SocialBuilding
    {
        public override PopupLoadOperation ShowUI()
        {
            return PopupManager.Instance.ShowPopup<CultureCentrumPopup>(this);
        }

        public override bool IsDeletable() => false;
    }
}
