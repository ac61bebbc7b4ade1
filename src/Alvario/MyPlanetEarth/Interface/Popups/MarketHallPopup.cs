/*
 * Declares an empty BuildingPopup subclass, so all of its behaviour is inherited unchanged.
 */
using TMPro;
using UnityEngine;
using JaldaVex;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Savegame;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class MarketHallPopup : BuildingPopup
    {
    }
}
