/*
 * Adds no members, so it behaves exactly like the BuildingPopup it derives from.
 */
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interface.Popups.Helper;

using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class ResourceBuildingPopup : BuildingPopup
    {
    }
}
