/*
 * Declares no members, so every behaviour comes unchanged from BuildingPopup.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using JaldaVex;
using Alvario.MyPlanetEarth.Grids.Cells;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class OilPlatformPopup : BuildingPopup
    {
    }
}
