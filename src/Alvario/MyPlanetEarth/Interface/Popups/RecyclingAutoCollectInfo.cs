/*
 * Fills an upgrade icon for the given building from upgrade config 12, using the NONE interaction
 * type, and keeps no state of its own.
 */
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interactables.Buildings.RecyclingBuildings;
using Alvario.MyPlanetEarth.Interface.Popups.Helper.Upgrades;
using Alvario.MyPlanetEarth.Upgrades;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class RecyclingAutoCollectInfo : MonoBehaviour
    {
        [SerializeField] private UpgradeIcon _upgradeIcon;

        
        public void Setup(Building building)
        {
            _upgradeIcon.Setup(new UpgradeViewData(building, UpgradesTemplate.GetConfig(12)),UpgradeIcon.InteractionType.NONE);
        }
    }
}
