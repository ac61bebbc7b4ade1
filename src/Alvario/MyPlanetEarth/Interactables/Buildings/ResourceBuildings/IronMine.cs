/*
 * Resource building whose placement rule asks for stone map resources; it also holds a serialized
 * mine-cart animation reference set in the inspector.
 */
using Alvario.MyPlanetEarth.Grids;
using Alvario.MyPlanetEarth.Helper;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interactables.Buildings.ResourceBuildings
{
    public class IronMine : ResourceBuilding
    {
        [Header("Iron Mine References")]
        [SerializeField]
        private AnimationMineCartPathTracing mineCart;

        protected override MapResourceType GetRequiredMapResourceType() => MapResourceType.STONE;
    }
}
