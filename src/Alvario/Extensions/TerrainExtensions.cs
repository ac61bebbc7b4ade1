/*
 * Moves a transform's height to the terrain surface beneath it, adding the terrain's own height
 * and 0.025 to the sampled value.
 */
using UnityEngine;

namespace Alvario.Extensions
{
    public static class TerrainExtensions
    {

        public static void SnapToTerrain(this Terrain terrain, Transform transform)
        {
            transform.position = transform.position.SetY(terrain.transform.position.y + terrain.SampleHeight(transform.position) + 0.025f);
        }
    }
}
