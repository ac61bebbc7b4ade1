/*
 * Contract for placeables that can load the asset for another placement of the same kind.
 */
using JaldaVex;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interactables
{
    public interface IMultiPlaceable
    {
        AssetLoadOperation<GameObject> LoadNextPlaceable();
    }
}
