/*
 * Spawns a dust effect at a building's position once the prefab load reports done, and destroys
 * that instance after PLACE_DUST_LIFETIME seconds; a null building spawns nothing.
 */
using JaldaVex;
using UnityEngine;
using Alvario.MyPlanetEarth.Interactables;

namespace Effects
{
    public static class BuildingEffects
    {
        private const float PLACE_DUST_LIFETIME = 3f;

        public static void SpawnPlaceDust(Building building)
        {
            if (building == null)
            {
                return;
            }

            // The position is taken before the load, so the callback needs no live building.
            Vector3 position = building.transform.position;
            ResourceManager.Instance.LoadRessource<GameObject>("FX/PlaceDust.prefab").OnDone += x =>
            {
                Object.Destroy(Object.Instantiate(x.Asset, position, Quaternion.identity), PLACE_DUST_LIFETIME);
            };
        }
    }
}
