/*
 * Adds nothing to BasePopup, so all of its behaviour is inherited unchanged.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Alvario.MyPlanetEarth.Grids.Cells;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class MessagePopup : BasePopup
    {
    }
}
