/*
 * Declares a popup type that adds nothing to BuildingPopupDeprecated; all behaviour is inherited.
 */
using Alvario.MyPlanetEarth.Utility;
using UnityEngine;
using Alvario.MyPlanetEarth.Interface.Popups.Helper;
using TMPro;
using Alvario.MyPlanetEarth.Interactables.Buildings.RecyclingBuildings;

namespace Alvario.MyPlanetEarth.Interface.Popups.Recycling
{
    public class DeponyPopupDeprecated : BuildingPopupDeprecated
    {
    }
}
