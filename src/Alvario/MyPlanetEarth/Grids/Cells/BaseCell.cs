/*
 * Each grid cell holds its integer grid position, its layer and property, a reference back to its
 * owning grid, at most one occupying GameObject and an optional grass patch. The world position is
 * computed from the grid on each read, so the grid must be set before WorldPosition is used.
 * Occupy and Unoccupy set or clear the occupant. IsCellFree, HasPlaceable, GetPlaceable and
 * IsCellSettleable read it.
 */
using Unity.Mathematics;
using Alvario.MyPlanetEarth.Environment;
using Alvario.MyPlanetEarth.Interactables;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Grids.Cells
{

    public class BaseCell
    {
        [SerializeField]
        private int2 _gridPosition;
        [SerializeField]
        private CellLayerType _cellLayer;
        [SerializeField]
        private CellPropertyType _cellProperty;

        private BaseGrid _grid;
        private GameObject _placeable;
        private GrassPatch grassPatch;

        public int2 GridPosition => _gridPosition;
        public CellLayerType CellLayer => _cellLayer;
        public CellPropertyType CellProperty
        {
            get => _cellProperty;
            set => _cellProperty = value;
        }
        /// <summary>
        /// Nothing is cached, so this calls the grid on every read and throws a
        /// NullReferenceException if _grid is null.
        /// </summary>
        public Vector3 WorldPosition => _grid.ToWorldPosition(_gridPosition);
        public GameObject Placeable => _placeable;
        public BaseGrid Grid
        {
            // The setter is protected, so only subclasses can move a cell to another grid after
            // construction.
            get => _grid; protected set
            {
                _grid = value;
            }
        }
        public GrassPatch GrassPatch
        {
            get => grassPatch;
            set => grassPatch = value;
        }

        public BaseCell(int2 gridPosition, BaseGrid grid, CellLayerType cellLayer, CellPropertyType cellProperty)
        {
            this._gridPosition = gridPosition;
            this._grid = grid;
            this._cellLayer = cellLayer;
            this._cellProperty = cellProperty;
        }

        /// <summary>
        /// Any previous occupant is replaced without a check, so callers that need exclusive
        /// placement should test IsCellFree first.
        /// </summary>
        public virtual void Occupy(GameObject placeable)
        {
            this._placeable = placeable;
        }

        public virtual void Unoccupy()
        {
            this._placeable = null;
        }

        /// <summary>
        /// This uses Unity's overloaded == on GameObject, so an occupant that has been destroyed
        /// but not cleared also counts as free.
        /// </summary>
        public bool IsCellFree()
        {
            return _placeable == null;
        }

        public bool HasCellLayer(CellLayerType type)
        {
            return this._cellLayer == type;
        }

        /// <summary>
        /// The layer must match, and the occupant must not carry any of the three blocking
        /// components. For example, an empty matching cell gives true, a matching cell holding a
        /// Field gives false, and a cell on another layer gives false.
        /// </summary>
        public bool IsCellSettleable(CellLayerType layer)
        {
            if (this.CellLayer != layer)
            {
                return false;
            }
            if(this.Placeable != null)
            {
                if(this.Placeable.GetComponent<Building>() != null)
                {
                    return false;
                }
                if(this.Placeable.GetComponent<WorldTrashContainer>() != null)
                {
                    return false;
                }
                if(this.Placeable.GetComponent<Field>() != null)
                {
                    return false;
                }
            }
            return true;
        }

        public bool HasPlaceable<T>() where T : Interactables.Placeable
        {
            if (Placeable == null)
            {
                return false;
            }
            return Placeable.GetComponent<T>() != null;
        }

        /// <summary>
        /// GetComponent returns null when no T is attached, so null means either an empty cell or
        /// an occupant without that component.
        /// </summary>
        public T GetPlaceable<T>() where T : Interactables.Placeable
        {
            if (Placeable != null)
            {
                return Placeable.GetComponent<T>();
            }
            else
            {
                return null;
            }
        }
    }
}
