/*
 * Grass decoration for one grid cell whose texture depends on which neighbouring cells also have
 * grass. Setup places the patch on its cell and applies the quality setting. UpdateShape then
 * tests GrassRuleSet patterns and writes the matching grass map into the material's _GrassMap
 * texture. Shaped edges use a fixed orientation, while isolated patches get a random rotation and
 * a random texture.
 */
using System;
using System.Collections.Generic;
using Alvario.MyPlanetEarth.Grids.Cells;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Utility;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Environment
{
    public class GrassPatch : MonoBehaviour
    {
        [Serializable]
        public class GrassPatchShapeEntry
        {
            /// <summary>
            /// Pairs an edge shape with its texture; FindGrassMap uses the first entry for a shape,
            /// so later duplicates are ignored.
            /// </summary>
            public GrassPatchShape shape;
            public Texture2D grassMap;
        }

        public enum GrassPatchShape
        {
            DEFAULT,
            NW_CORNER,
            NE_CORNER,
            SW_CORNER,
            SE_CORNER,
            W_ROUNDED,
            E_ROUNDED,
            N_ROUNDED,
            S_ROUNDED
        }

        [SerializeField] private List<Texture2D> _grassMaps;
        [SerializeField] private MeshRenderer _meshRenderer;
        [SerializeField] private List<GrassPatchShapeEntry> _shapeGrassMaps;

        private BaseCell _cell;

        public void Setup(BaseCell cell)
        {
            _cell = cell;
            transform.position = cell.WorldPosition;

            UpdateQuality();
        }

        /// <summary>
        /// Requires Setup to have run so that _cell is set. Each pattern constrains all four direct
        /// neighbours, so at most one can match and the order of checks does not change the result.
        /// Combinations no pattern covers, such as grass at both x-1 and x+1, and cells where any
        /// neighbour is missing, clear the texture instead.
        /// </summary>
        public void UpdateShape()
        {
            if (GrassRuleSet.NorthWestCornerPattern().Match(_cell))
            {
                SetShape(GrassPatchShape.NW_CORNER);
                return;
            }

            if (GrassRuleSet.NorthEastCornerPattern().Match(_cell))
            {
                SetShape(GrassPatchShape.NE_CORNER);
                return;
            }

            if (GrassRuleSet.SouthWestCornerPattern().Match(_cell))
            {
                SetShape(GrassPatchShape.SW_CORNER);
                return;
            }

            if (GrassRuleSet.SouthEastCornerPattern().Match(_cell))
            {
                SetShape(GrassPatchShape.SE_CORNER);
                return;
            }

            if (GrassRuleSet.WestRounded().Match(_cell))
            {
                SetShape(GrassPatchShape.W_ROUNDED);
                return;
            }

            if (GrassRuleSet.EastRounded().Match(_cell))
            {
                SetShape(GrassPatchShape.E_ROUNDED);
                return;
            }

            if (GrassRuleSet.NorthRounded().Match(_cell))
            {
                SetShape(GrassPatchShape.N_ROUNDED);
                return;
            }

            if (GrassRuleSet.SouthRounded().Match(_cell))
            {
                SetShape(GrassPatchShape.S_ROUNDED);
                return;
            }

            if (GrassRuleSet.SinglePattern().Match(_cell))
            {
                SetRandomSingleGrassMap();
                return;
            }

            SetGrassMap(null);
        }

        public void UpdateQuality()
        {
            // Patches stay active only at quality index 2 and above; at 0 or 1 the object is
            // deactivated, and Setup already applies this.
            gameObject.SetActive(SettingsManager.Instance.GraphicSetting.qualityIndex > 1);
        }

        private void SetGrassMap(Texture2D texture)
        {
            // Renderer.material gives this renderer its own material instance, so each patch's
            // texture is set independently.
            _meshRenderer.material.SetTexture("_GrassMap", texture);
        }

        private void SetRandomSingleGrassMap()
        {
            transform.rotation = RandomUtility.GetRandomRotation(Vector3.up);
            SetGrassMap(RandomUtility.GetRandomElement(_grassMaps));
        }

        private void SetShape(GrassPatchShape shape)
        {
            // Shaped textures are applied at identity rotation, which clears any random rotation
            // left from an earlier single-patch result.
            transform.rotation = Quaternion.identity;
            SetGrassMap(FindGrassMap(shape));
        }

        private Texture2D FindGrassMap(GrassPatchShape shape)
        {
            GrassPatchShapeEntry entry = _shapeGrassMaps.Find(x => x.shape == shape);

            if (entry == null)
            {
                return null;
            }

            return entry.grassMap;
        }
    }
}
