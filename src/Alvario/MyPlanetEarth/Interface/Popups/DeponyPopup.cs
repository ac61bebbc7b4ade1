/*
 * An empty subclass of BuildingPopup that adds no members, so it behaves exactly like its
 * BuildingPopup base.
 */
using TMPro;

using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interface.Popups.Helper;
using Alvario.MyPlanetEarth.Manager;

using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class DeponyPopup : BuildingPopup
    {
    }
}
