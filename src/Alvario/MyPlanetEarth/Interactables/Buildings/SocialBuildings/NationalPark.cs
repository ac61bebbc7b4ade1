/*
 * Social building that opens the national-park popup; it also holds a serialized list of tree map
 * resources, which starts empty unless filled in the inspector.
 */
using Alvario.MyPlanetEarth.Environment.World;
using Alvario.MyPlanetEarth.Interface.Popups;
using Alvario.MyPlanetEarth.Manager;
using System.Collections.Generic;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interactables.Buildings.SocialBuildings
{

    public class NationalPark : SocialBuilding
    {
        [SerializeField]
        private List<MapResource> trees = new();

        public override PopupLoadOperation ShowUI()
        {
            return PopupManager.Instance.ShowPopup<NationalParkPopup>(this);
        }
    }
}
