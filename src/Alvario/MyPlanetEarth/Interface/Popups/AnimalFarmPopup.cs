/*
 * A popup type that adds nothing to BuildingPopup's behaviour.
 */
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class AnimalFarmPopup : BuildingPopup
    {
        
    }
}
