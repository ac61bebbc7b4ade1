/*
 * Builds the deepwater map for the ocean material. It releases the render texture, blits a brush
 * stamp at each DEEPWATER cell, and binds the texture as _DeepwaterMap. The live overload also
 * blits an ocean-edge texture after the stamps. The editor overload takes properties from the
 * context and skips the edge pass. Both overloads walk BaseGrid.Instance cells.
 */
using Unity.Mathematics;
using UnityEngine;
using Alvario.MyPlanetEarth.Grids.Cells;
using Alvario.MyPlanetEarth.IngameLevelEditor;

namespace Alvario.MyPlanetEarth.Grids
{
    public class GridDeepwater : MonoBehaviour
    {
        [Header("References")]
        [SerializeField] private Material _oceanMaterial;
        [SerializeField] private Shader _blitShader;
        [SerializeField] private RenderTexture _renderTexture;
        [SerializeField] private Texture _pixelTexture;
        [SerializeField] private Texture _oceanEdgeTexture;
        [SerializeField] private Shader _oceanEdgeBlitShader;

        private Material _blitMaterial;
        private Material _oceanEdgeBlitMaterial;

        public void RenderDeepwaterMap()
        {
            _renderTexture.Release();

            if (_blitMaterial == null)
            {
                _blitMaterial = new Material(_blitShader);
                // A softer and wider brush than the barren map: scale 0.035, opacity 0.2 and
                // projection 350, set only when this overload creates the material.
                _blitMaterial.SetFloat("_BrushScale", 0.035f);
                _blitMaterial.SetFloat("_BrushOpacity", 0.2f);
                _blitMaterial.SetFloat("_ProjectionDimensions", 350f);
            }

            if (_oceanEdgeBlitMaterial == null)
            {
                _oceanEdgeBlitMaterial = new Material(_oceanEdgeBlitShader);
            }

            foreach (var kvp in BaseGrid.Instance.Cells)
            {
                var cell = kvp.Value;

                // Only the property is checked, so the layer does not matter here, unlike the
                // barren map, which also requires LAND.
                if (cell.CellProperty == CellPropertyType.DEEPWATER)
                {
                    DrawDeepwater(cell.GridPosition);
                }
            }

            // The edge pass runs after all cell stamps, on the same render texture.
            DrawOceanEdge();

            SetProperties();
        }

        /// <summary>
        /// Only the blit material is created here. The edge material is neither created nor used on
        /// this path.
        /// </summary>
        public void RenderDeepwaterMap(GridEditContext editContext)
        {
            _renderTexture.Release();

            if (_blitMaterial == null)
            {
                _blitMaterial = new Material(_blitShader);
            }

            foreach (var kvp in BaseGrid.Instance.Cells)
            {
                var cell = kvp.Value;

                if (editContext.GetPropertyType(cell.GridPosition) == CellPropertyType.DEEPWATER)
                {
                    DrawDeepwater(cell.GridPosition);
                }
            }

            SetProperties();
        }
        
        private void DrawDeepwater(int2 cellPosition)
        {
            // The cell's grid coordinates become the xy of the draw position, and z and w are
            // zero.
            _blitMaterial.SetVector("_DrawPosition", new Vector4(cellPosition.x, cellPosition.y));
            Graphics.Blit(_pixelTexture, _renderTexture, _blitMaterial);
        }
        
        private void DrawOceanEdge()
        {
            Graphics.Blit(_oceanEdgeTexture, _renderTexture, _oceanEdgeBlitMaterial);
        }

        private void SetProperties()
        {
            _oceanMaterial.SetTexture("_DeepwaterMap", _renderTexture);
        }
    }
}
