/*
 * Builds the salt-mine visibility texture. It releases the render texture, blits one brush stamp
 * per LAND+BARREN cell, and then binds the texture to the saltmine material as _VisibilityMap. One
 * overload reads each cell's live layer and property. The other iterates the same
 * BaseGrid.Instance cells but takes the layer and property from an editor context.
 */
using Unity.Mathematics;
using UnityEngine;
using Alvario.MyPlanetEarth.Grids.Cells;
using Alvario.MyPlanetEarth.IngameLevelEditor;

namespace Alvario.MyPlanetEarth.Grids
{
    public class GridBarren : MonoBehaviour
    {
        [Header("References")]
        [SerializeField] private Material _saltmineMaterial;
        [SerializeField] private Shader _blitShader;
        [SerializeField] private RenderTexture _renderTexture;
        [SerializeField] private Texture _pixelTexture;

        private Material _blitMaterial;

        public void RenderSaltmineMap()
        {
            // Releasing the texture drops the previous render's contents before the new stamps are
            // drawn.
            _renderTexture.Release();

            // Brush scale 0.1, opacity 1 and projection 90 are set only when this overload creates
            // the material.
            if (_blitMaterial == null)
            {
                _blitMaterial = new Material(_blitShader);
                _blitMaterial.SetFloat("_BrushScale", 0.1f);
                _blitMaterial.SetFloat("_BrushOpacity", 1f);
                _blitMaterial.SetFloat("_ProjectionDimensions", 90f);
            }

            foreach (var kvp in BaseGrid.Instance.Cells)
            {
                var cell = kvp.Value;

                if (cell.CellLayer == CellLayerType.LAND && cell.CellProperty == CellPropertyType.BARREN)
                {
                    DrawSaltmine(cell.GridPosition);
                }
            }

            SetProperties();
        }

        public void RenderSaltmineMap(GridEditContext editContext)
        {
            _renderTexture.Release();

            // Unlike the other overload, this one creates the material without setting any brush
            // floats.
            if (_blitMaterial == null)
            {
                _blitMaterial = new Material(_blitShader);
            }

            foreach (var kvp in BaseGrid.Instance.Cells)
            {
                var cell = kvp.Value;
                // The editor context decides both layer and property, so unsaved edits show up
                // even where the live cell differs.
                var property = editContext.GetPropertyType(cell.GridPosition);

                if (editContext.GetLayerType(cell.GridPosition) == CellLayerType.LAND && property == CellPropertyType.BARREN)
                {
                    DrawSaltmine(cell.GridPosition);
                }
            }

            SetProperties();
        }

        private void DrawSaltmine(int2 cellPosition)
        {
            // Passes the grid coordinates as the xy of the draw position. The z and w components
            // are zero.
            _blitMaterial.SetVector("_DrawPosition", new Vector4(cellPosition.x, cellPosition.y));
            // Each qualifying cell costs one Blit of the pixel texture into the shared render
            // texture.
            Graphics.Blit(_pixelTexture, _renderTexture, _blitMaterial);
        }

        private void SetProperties()
        {
            _saltmineMaterial.SetTexture("_VisibilityMap", _renderTexture);
        }
        
    }
}
