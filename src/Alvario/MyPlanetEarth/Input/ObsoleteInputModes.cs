using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using Alvario.Modules.Input;
using Alvario.MyPlanetEarth.Grids;
using Alvario.MyPlanetEarth.Grids.Cells;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interactables.Buildings;
using Alvario.MyPlanetEarth.Interface.GUI;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Input
{
    /// <summary>
    /// Handles placing of all buildings in the game.
    /// </summary>
    [Obsolete("Previous way to place placeables. Replaced by NavigationInputMode.")]
    public class PlaceInputMode
    {
    }
}
