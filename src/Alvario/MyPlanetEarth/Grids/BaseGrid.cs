/*
 * Owns the map of cells keyed by integer grid position, centred on the origin, as the one scene
 * instance that other code reaches through Instance. Awake builds the helpers (display,
 * decoration, world trash, resources) and creates every cell from the default grid layout and the
 * current scenario's cell properties. It then hides the grid and renders the deep water and barren
 * maps. UpdateGrid re-reads the properties from the current scenario and renders again. Lookups
 * convert between grid positions and world x/z using the cell size.
 */
using System.Collections.Generic;
using Unity.Mathematics;
using UnityEngine;
using Alvario.MyPlanetEarth.Environment;
using Alvario.MyPlanetEarth.Grids.Cells;
using Alvario.MyPlanetEarth.Environment.World;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Grids
{
    /// <summary>
    /// Awake fetches these three components with GetComponent, and RequireComponent keeps them on
    /// the same object.
    /// </summary>
    [RequireComponent(typeof(GridResources), typeof(GridDeepwater), typeof(GridBarren))]
    public class BaseGrid : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; a second grid throws there, so at most one is registered.
        /// </summary>
        private static BaseGrid _instance;
        public static BaseGrid Instance => _instance;

        /// <summary>
        /// By default 40 by 40 cells of 10 by 10 world units; GetStart then gives a grid spanning
        /// -20 to 19 on both axes.
        /// </summary>
        [Header("Grid Attributes")]
        [SerializeField] private int2 _gridSize = new int2(40, 40);
        [SerializeField] private Vector2 _cellSize = new Vector2(10, 10);

        [Header("References")]
        [SerializeField] private CellVisualization _cellVisualizationPrefab;
        [SerializeField] private Transform _gridDisplayContent;
        [SerializeField] private GrassPatch _grassPatchPrefab;
        [SerializeField] private WorldTrashContainer _trashContainerPrefab;
        [SerializeField] private WorldTrashContainer _trashCansPrefab;
        [SerializeField] private WorldTrashContainer _trashBagsPrefab;

        /// <summary>
        /// Filled in CreateCells, one entry per grid position.
        /// </summary>
        private readonly Dictionary<int2, BaseCell> _cells = new Dictionary<int2, BaseCell>();
        private GridDeepwater _gridDeepwater;
        private GridBarren _gridBarren;

        public Dictionary<int2, BaseCell> Cells => _cells;
        public int2 GridSize => _gridSize;
        public Vector2 CellSize => _cellSize;
        /// <summary>
        /// Counts all cells, free or taken: 1600 for the default 40 by 40 grid.
        /// </summary>
        public int MaxSpace => _cells.Count;

        public GridDisplay GridDisplay { get; private set; }
        public GridDecoration GridDecoration { get; private set; }
        public GridResources GridResources { get; private set; }
        public GridWorldTrash WorldTrash { get; private set; }

        /// <summary>
        /// Counts taken cells except those holding a map resource. It walks every cell on each
        /// read.
        /// </summary>
        public int OccupiedCellCount
        {
            get
            {
                int count = 0;

                foreach (var cell in _cells.Values)
                {
                    // Placeable is only read on cells that are not free.
                    if (!cell.IsCellFree() && cell.Placeable.GetComponent<MapResource>() == null)
                    {
                        count++;
                    }
                }

                return count;
            }
        }

        private void Awake()
        {
            // A duplicate throws here before it can replace the registered instance.
            if (_instance != null)
            {
                throw new DuplicateSingletonException();
            }

            _instance = this;

            // GridWorldTrash casts a random index below this dictionary's count to a container
            // type, so the keys must be exactly those indices.
            var trashContainerPrefabs = new Dictionary<WorldTrashContainer.ContainerType, WorldTrashContainer>
            {
                { WorldTrashContainer.ContainerType.TRASH_CONTAINER, _trashContainerPrefab },
                { WorldTrashContainer.ContainerType.TRASH_CANS, _trashCansPrefab },
                { WorldTrashContainer.ContainerType.TRASH_BAGS, _trashBagsPrefab }
            };

            // The display is built before CreateCells because each new cell is passed to
            // GridDisplay.SetupCell.
            GridDisplay = new GridDisplay(_cellVisualizationPrefab, _gridDisplayContent);
            GridDecoration = new GridDecoration(this, _grassPatchPrefab.gameObject);
            WorldTrash = new GridWorldTrash(this, trashContainerPrefabs);
            GridResources = GetComponent<GridResources>();
            GridResources.Setup(this);
            _gridDeepwater = GetComponent<GridDeepwater>();
            _gridBarren = GetComponent<GridBarren>();

            // The cells must exist before the grid is hidden and the maps are rendered over them.
            CreateCells();
            GridDisplay.HideGrid();
            RenderMaps();
        }

        // The instance stays set: once destroyed it compares equal to null, while the buildings destroyed with it can still
        // read its members in their OnDestroy (Unity gives no order among OnDestroy on unload).
        private void OnDestroy()
        {
            // A duplicate that threw in Awake never built GridDecoration, so only the registered
            // instance unregisters.
            if (_instance == this)
            {
                GridDecoration.UnregisterEvents();
            }
        }

        /// <summary>
        /// Fills the grid column by column from the start corner. Each cell takes its layer from
        /// the default grid and its property from the scenario's grid settings, or NEUTRAL when
        /// there is no scenario or no settings.
        /// </summary>
        private void CreateCells()
        {
            var defaultGrid = DefaultGridManager.LoadDefaultGrid();
            var gridSettings = GameManager.Instance.CurrentScenario?.GridSettings;
            var start = GetStart();

            for (int x = 0; x < _gridSize.x; x++)
            {
                for (int y = 0; y < _gridSize.y; y++)
                {
                    // With the default size, x=0, y=0 gives (-20,-20) and x=39, y=39 gives
                    // (19,19).
                    var position = start + new int2(x, y);
                    var property = gridSettings?.GetCellProperty(position) ?? CellPropertyType.NEUTRAL;
                    var cell = new BaseCell(position, this, defaultGrid.GetCellLayer(position), property);

                    // Dictionary.Add throws on a repeated key, so CreateCells can run only once
                    // per grid.
                    _cells.Add(position, cell);
                    GridDisplay.SetupCell(cell);
                }
            }
        }

        /// <summary>
        /// Keeps the existing cells and their layers. Only each property is reset from the current
        /// scenario, then both maps are redrawn.
        /// </summary>
        public void UpdateGrid()
        {
            var gridSettings = GameManager.Instance.CurrentScenario?.GridSettings;

            foreach (var cell in _cells.Values)
            {
                cell.CellProperty = gridSettings?.GetCellProperty(cell.GridPosition) ?? CellPropertyType.NEUTRAL;
            }

            RenderMaps();
        }

        private void RenderMaps()
        {
            _gridDeepwater.RenderDeepwaterMap();
            _gridBarren.RenderSaltmineMap();
        }

        public BaseCell GetCell(int2 gridPosition)
        {
            // A position outside the grid gives null instead of throwing.
            return _cells.TryGetValue(gridPosition, out var cell) ? cell : null;
        }

        public BaseCell GetCell(Vector2Int gridPosition)
        {
            return GetCell(new int2(gridPosition.x, gridPosition.y));
        }

        /// <summary>
        /// Divides world x and z by the cell size and rounds to the nearest position. With 10 by 10
        /// cells, world (23, 0, -14) gives (2, -1). Mathf.RoundToInt rounds halves to even, so 25
        /// gives 2. With clampToGrid, an outside point snaps to the nearest edge cell; without it,
        /// an outside point returns null.
        /// </summary>
        public BaseCell GetCell(Vector3 worldPosition, bool clampToGrid = true)
        {
            var position = new int2(Mathf.RoundToInt(worldPosition.x / _cellSize.x), Mathf.RoundToInt(worldPosition.z / _cellSize.y));

            if (clampToGrid)
            {
                var start = GetStart();
                position = new int2(
                    Mathf.Clamp(position.x, start.x, start.x + _gridSize.x - 1),
                    Mathf.Clamp(position.y, start.y, start.y + _gridSize.y - 1));
            }

            return GetCell(position);
        }

        public Vector3 ToWorldPosition(int2 gridPosition)
        {
            // Works the other way round: grid (2,-1) sits at world (20, 0, -10), with y fixed at
            // 0.
            return new Vector3(gridPosition.x * _cellSize.x, 0, gridPosition.y * _cellSize.y);
        }

        public List<BaseCell> GetFreeLandCells()
        {
            var freeCells = new List<BaseCell>();

            foreach (var cell in _cells.Values)
            {
                // The layer must be exactly LAND, so a combined flag value does not count.
                if (cell.CellLayer == CellLayerType.LAND && cell.IsCellFree())
                {
                    freeCells.Add(cell);
                }
            }

            return freeCells;
        }

        public BaseCell GetRandomFreeLandCell()
        {
            var freeCells = GetFreeLandCells();
            // Picks uniformly among the free land cells; the int overload of Random.Range excludes
            // the upper bound. Returns null when no free land cell is left.
            return freeCells.Count > 0 ? freeCells[UnityEngine.Random.Range(0, freeCells.Count)] : null;
        }

        private int2 GetStart()
        {
            // C# division truncates toward zero: a size of 40 gives -20, and 41 also gives -20, so
            // that grid spans -20 to 20.
            return new int2(-_gridSize.x / 2, -_gridSize.y / 2);
        }
    }
}
