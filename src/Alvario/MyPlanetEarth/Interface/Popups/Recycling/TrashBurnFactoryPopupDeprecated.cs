/*
 * Declares a trash burn factory popup that adds nothing of its own; all behaviour comes from
 * BuildingPopupDeprecated.
 */
using TMPro;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables.Buildings.RecyclingBuildings;
using Alvario.MyPlanetEarth.Utility;
using UnityEngine;
using UnityEngine.UI;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Interface.Popups.Recycling
{
    public class TrashBurnFactoryPopupDeprecated : BuildingPopupDeprecated
    {
    }
}
