/*
 * Declares no members of its own, so it shows exactly what BuildingPopup sets up, refreshes and
 * unsubscribes.
 */
using TMPro;
using UnityEngine;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interface.Popups.Helper;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Utility;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class AutomaticEnergyBuildingPopup : BuildingPopup
    {

    }
}
