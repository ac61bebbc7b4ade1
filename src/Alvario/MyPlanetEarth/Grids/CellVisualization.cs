/*
 * Colors one grid cell's overlay with two meshes: a layer mesh tinted by the cell's layer type,
 * and a property mesh that is switched on only for non-neutral properties. Each public Show
 * overload first picks colors, either from the live cell or from an editor context, and then
 * UpdateColors writes them to the materials. The Hover setter and Hide also end in UpdateColors,
 * so the materials always reflect the latest flags. Setup must run before any Show, because Show
 * reads Cell.
 */
using Alvario.MyPlanetEarth.Grids.Cells;
using Alvario.MyPlanetEarth.IngameLevelEditor;
using Alvario.MyPlanetEarth.Interface;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Grids
{
    public class CellVisualization : MonoBehaviour
    {
        /// <summary>
        /// Upper bound on alpha while hovered. An opaque color drops to 0.2, and a clear color
        /// stays at 0.
        /// </summary>
        private const float HOVER_ALPHA = 0.2f;

        [Header("Meshes")]
        [SerializeField] private MeshRenderer _layerMesh;
        [SerializeField] private MeshRenderer _propertyMesh;

        [Header("Colors")]
        [SerializeField] private Color _landColor;
        [SerializeField] private Color _waterColor;
        [SerializeField] private Color _forbiddenColor;
        [SerializeField] private Color _barrenColor;
        [SerializeField] private Color _deepwaterColor;

        public BaseCell Cell { get; private set; }

        private Color _layerColor = Color.clear;
        private Color _propertyColor = Color.clear;
        private bool _hover = false;
        
        public bool Hover
        {
            set
            {
                _hover = value;
                UpdateColors();
            }
        }

        public void Setup(BaseCell cell)
        {
            Cell = cell;
            // Lifts the overlay one unit above the cell's world position.
            transform.position = cell.WorldPosition + Vector3.up;
        }

        /// <summary>
        /// The layer color becomes clear and the property mesh is disabled, so UpdateColors writes
        /// a transparent layer color and leaves the property material untouched.
        /// </summary>
        public void Hide()
        {
            _hover = false;
            _layerColor = Color.clear;

            _propertyMesh.gameObject.SetActive(false);

            UpdateColors();
        }

        public void Show(PlacementIndex index = null)
        {
            Show(Cell.CellLayer, Cell.CellProperty);

            // With a placement index, cells outside its valid set are blanked, so only valid
            // placement cells stay colored.
            if(index != null && !index.ValidCells.Contains(Cell.GridPosition))
            {
                _layerColor = Color.clear;
                _propertyMesh.gameObject.SetActive(false);
            }

            UpdateColors();
        }

        public void Show(GridEditContext context)
        {
            var cellLayer = context.GetLayerType(Cell.GridPosition);
            var cellProperty = context.GetPropertyType(Cell.GridPosition);

            Show(cellLayer, cellProperty);
            UpdateColors();
        }

        /// <summary>
        /// Both colors are reset first, so any layer type other than LAND, WATER or FORBIDDEN
        /// renders transparent. A property color is set only for LAND+BARREN and WATER+DEEPWATER.
        /// Any other non-neutral pair still enables the property mesh, but with a clear color.
        /// </summary>
        private void Show(CellLayerType layerType, CellPropertyType propertyType)
        {
            _layerColor = Color.clear;
            _propertyColor = Color.clear;

            switch(layerType)
            {
                case CellLayerType.LAND:
                    _layerColor = _landColor;
                    break;
                case CellLayerType.WATER:
                    _layerColor = _waterColor;
                    break;
                case CellLayerType.FORBIDDEN:
                    _layerColor = _forbiddenColor;
                    break;
            }

            if(propertyType != CellPropertyType.NEUTRAL)
            {
                if(layerType == CellLayerType.LAND && propertyType == CellPropertyType.BARREN)
                {
                    _propertyColor = _barrenColor;
                }
                
                if(layerType == CellLayerType.WATER && propertyType == CellPropertyType.DEEPWATER)
                {
                    _propertyColor = _deepwaterColor;
                }
            }

            _propertyMesh.gameObject.SetActive(propertyType != CellPropertyType.NEUTRAL);
        }

        private void UpdateColors()
        {
            // The smaller alpha wins. For example, a land color with alpha 0.8 gives 0.2 while
            // hovered and stays 0.8 otherwise.
            float layerColorAlpha = Mathf.Min(_layerColor.a, _hover ? HOVER_ALPHA : 1f);
            _layerMesh.material.color = Colors.Alpha(_layerColor, layerColorAlpha);

            // An inactive property mesh keeps its old material color, because it is not drawn
            // anyway.
            if(_propertyMesh.gameObject.activeSelf)
            {
                float propertyColorAlpha = Mathf.Min(_propertyColor.a, _hover ? HOVER_ALPHA : 1f);
                _propertyMesh.material.color = Colors.Alpha(_propertyColor, propertyColorAlpha);
            }
        }
    }
}
