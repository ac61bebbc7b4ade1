/*
 * Declares an empty input-mode class with no fields or methods, so it carries no state or
 * behavior.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interface.Popups;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Utility;

namespace Alvario.MyPlanetEarth.Input
{
    public class BuildingObserverInputMode
    {
    }
}
