/*
 * Picks the grid's map resource of one type that lies nearest a given point, comparing squared
 * distances, which order the same as distances but need no square root.
 */
using UnityEngine;
using Alvario.MyPlanetEarth.Environment.World;
using Alvario.MyPlanetEarth.Grids;

namespace Alvario.MyPlanetEarth.Interactables.Buildings.Helper
{
    public class MapResourceFinder
    {
        public MapResource GetClosestMapResource(MapResourceType type, Vector3 origin)
        {
            // NONE returns null without querying the grid.
            if (type == MapResourceType.NONE) return null;
            var mapObjects = BaseGrid.Instance.GridResources.GetMapResources(type);
            MapResource currentResource = null;
            float currentSquareMagnitude = 0;
            foreach (var mapObject in mapObjects)
            {
                // Null entries are skipped, so an empty list or one holding only nulls yields
                // null.
                if (mapObject == null) continue;
                if (currentResource == null)
                {
                    currentResource = mapObject;
                    currentSquareMagnitude = Vector3.SqrMagnitude(origin - currentResource.transform.position);
                }
                else
                {
                    var sqrMagnitude = Vector3.SqrMagnitude(origin - mapObject.transform.position);
                    // Strict comparison keeps the earlier entry on ties: squared distances 9 then
                    // 9 leave the first one chosen.
                    if (sqrMagnitude < currentSquareMagnitude)
                    {
                        currentResource = mapObject;
                        currentSquareMagnitude = sqrMagnitude;
                    }
                }
            }

            return currentResource;
        }
    }
}
