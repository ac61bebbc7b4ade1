/*
 * Runs each frame while a mouse button is held over the world and not over UI. It raycasts onto
 * ground or water, finds the unclamped cell, and writes the new property into the edit context.
 * The grid display and the editor HUD are refreshed only when the value actually changes. Update
 * does nothing until Setup has supplied a context.
 */
using JaldaVex;
using UnityEngine;
using UnityEngine.EventSystems;
using Alvario.MyPlanetEarth.Grids;
using Alvario.MyPlanetEarth.Grids.Cells;
using Alvario.MyPlanetEarth.Interface.GUI;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.IngameLevelEditor
{
    // Paints the cell properties of the edited scenario: left mouse button sets barren land or deep water, right mouse button clears it.
    public class LevelEditorBrush : MonoBehaviour
    {
        private GridEditContext _gridEditContext;

        public static AssetLoadOperation<GameObject> LoadResource()
        {
            return ResourceManager.Instance.LoadRessource<GameObject>("Interface/LevelEditorBrush.prefab");
        }

        /// <summary>
        /// Shows the grid for this context and updates the HUD at once, so both reflect the context
        /// before any painting.
        /// </summary>
        public void Setup(GridEditContext gridEditContext)
        {
            _gridEditContext = gridEditContext;
            BaseGrid.Instance.GridDisplay.ShowGrid(_gridEditContext);
            IngameLevelEditorHUD.Instance.OnCellsChanged(_gridEditContext);
        }

        private void Update()
        {
            bool paint = UnityEngine.Input.GetMouseButton(0);
            bool erase = UnityEngine.Input.GetMouseButton(1);

            // Nothing happens without a context, without a held button, or while the pointer is
            // over a UI element, so clicks on panels do not paint the map.
            if (_gridEditContext == null || (!paint && !erase) || EventSystem.current.IsPointerOverGameObject())
            {
                return;
            }

            Ray ray = GameManager.Instance.Camera.ScreenPointToRay(UnityEngine.Input.mousePosition);
            // The ray reaches 1000 units and hits only the Ground and Water layers; a miss leaves
            // every cell unchanged.
            if (!Physics.Raycast(ray, out RaycastHit hit, 1000, LayerMask.GetMask("Ground", "Water")))
            {
                return;
            }

            // No clamping here: a hit past the grid edge gives null instead of painting an edge
            // cell.
            BaseCell cell = BaseGrid.Instance.GetCell(hit.point, false);
            if (cell == null)
            {
                return;
            }

            // Erasing (right button alone) keeps NEUTRAL; when both buttons are held, paint wins.
            CellPropertyType propertyType = CellPropertyType.NEUTRAL;
            if (paint)
            {
                // The property follows the edit context's layer: land becomes barren and water
                // becomes deep water. A forbidden or combined layer stops the stroke for this
                // frame.
                switch (_gridEditContext.GetLayerType(cell.GridPosition))
                {
                    case CellLayerType.LAND:
                        propertyType = CellPropertyType.BARREN;
                        break;
                    case CellLayerType.WATER:
                        propertyType = CellPropertyType.DEEPWATER;
                        break;
                    default:
                        return;
                }
            }

            // Skips writes that would change nothing, so holding a button over one cell does not
            // redraw every frame.
            if (_gridEditContext.GetPropertyType(cell.GridPosition) == propertyType)
            {
                return;
            }

            _gridEditContext.SetPropertyType(cell.GridPosition, propertyType);
            BaseGrid.Instance.GridDisplay.ShowGrid(_gridEditContext);
            IngameLevelEditorHUD.Instance.OnCellsChanged(_gridEditContext);
        }
    }
}
