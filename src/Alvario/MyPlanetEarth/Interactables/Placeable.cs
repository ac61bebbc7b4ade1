/*
 * Base component for objects that sit on a grid of cells. Settle takes an origin cell and gets the
 * footprint cells from GridSize, whose axes swap for non-square objects turned WEST or EAST. It
 * clears grass there, deletes map resources, occupies the cells and moves the object to the
 * footprint's placement position. Delete frees the footprint from the same origin and the current
 * GridSize, so the rotation should match the one used at Settle. Both Settle and Delete finish by
 * recomputing the game's free-space value.
 */
using Alvario.MyPlanetEarth.Environment.World;
using Alvario.MyPlanetEarth.Grids;
using Alvario.MyPlanetEarth.Grids.Cells;
using Alvario.MyPlanetEarth.Interactables.Buildings;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Interface.Popups;
using UnityEngine;
using Unity.Mathematics;
using System;
using Alvario.MyPlanetEarth.Configuration.Templates;

namespace Alvario.MyPlanetEarth.Interactables
{
    public class Placeable : MonoBehaviour
    {
        #region Variables

        [field: Header("Placeable Attributes")]
        [field: SerializeField]
        private int2 _gridSize;
        /// <summary>
        /// Cell count of the footprint, the same in every rotation; a 2x3 object gives 6.
        /// </summary>
        public int Size { get { return _gridSize.x * _gridSize.y; } }
        [field: SerializeField]
        private CellLayerType _placeLayer;
        public CellLayerType PlaceLayer => _placeLayer;
        private PlaceableRotation _placeableRotation;
        private BaseCell _originCell;
        private Animation _animator;
        #endregion

        #region Events

        public event Action OnInteracted;

        #endregion

        #region Accessors

        public BaseCell OriginCell { get { return _originCell; } set { _originCell = value; } }
        public bool IsSquare { get { return _gridSize.x == _gridSize.y; } }
        /// <summary>
        /// Footprint in grid axes for the current rotation; with a stored size of (2,3), NORTH or
        /// SOUTH gives (2,3) and WEST or EAST gives (3,2).
        /// </summary>
        public int2 GridSize
        {
            get
            {
                if (IsSquare)
                    return _gridSize;

                if (PlaceableRotationExtensions.IsVertical(_placeableRotation))
                    return _gridSize;

                return new int2(_gridSize.y, _gridSize.x);
            }
        }
        public PlaceableRotation Rotation
        {
            get {  return _placeableRotation; }
            // The modulo wraps underlying values, so 4 becomes 0 and 5 becomes 1; a negative value
            // stays negative under C# %, and UpdateRotation's default case then leaves the
            // transform unchanged.
            set { _placeableRotation = (PlaceableRotation)((int)value % 4); UpdateRotation(); }
        }
        /// <summary>
        /// Lazily caches the Animation component; if there is none, the field stays null and every
        /// access calls GetComponent again.
        /// </summary>
        public Animation Animator
        {
            get
            {
                if (_animator == null)
                    _animator = GetComponent<Animation>();

                return _animator;
            }
        }
        #endregion

        #region Methods

        public virtual void ShowDeletePopup()
        {
            PopupManager.Instance.ShowPopup<BuildingDeletePopup>(this);
        }

        public virtual void Setup()
        {
            // Assigning through the property resets the stored rotation and also sets the
            // transform to the SOUTH (identity) orientation.
            Rotation = PlaceableRotation.SOUTH;
        }

        public virtual void OnDestroy()
        {

        }

        public virtual void Interact()
        {
            // PlayQueued starts "Select" after the animations already playing instead of cutting
            // them off.
            if (Animator != null)
                Animator.PlayQueued("Select");

            OnInteracted?.Invoke();
        }

        /// <summary>
        /// Settles placeable on grid.
        /// </summary>
        /// <param name="cell">Origin grid cell on which the placeable is settled down.</param>
        public virtual void Settle(BaseCell cell)
        {
            // Cells are collected from the rotated size, so a 2x3 object turned WEST claims a 3x2
            // area starting at the origin cell.
            var cellsOnArea = GridUtility.GetCellsInArea(cell, GridSize);

            foreach (var occupyCell in cellsOnArea)
            {
                BaseGrid.Instance.GridDecoration.ClearGrass(occupyCell);
                // Replace Resource
                if (occupyCell.HasPlaceable<MapResource>())
                {
                    var placeable = occupyCell.Placeable.GetComponent<Placeable>();
                    // The check against this stops a resource that is settled again over its own
                    // cells from deleting itself.
                    if(placeable != null && placeable != this)
                    {
                        placeable.Delete();
                    }
                }
            }

            // Cells are only occupied after the loop, so deleted resources have already released
            // the cells before this object claims them.
            cellsOnArea.ForEach(x => x.Occupy(this.gameObject));

            cell.Occupy(this.gameObject);
            transform.position = GridUtility.GetPlacementPosition(cellsOnArea);
            transform.position += Vector3.up * 0.002f;
            OriginCell = cell;
            UpdateGameValues();
        }

        public virtual void Delete()
        {
            // An object that was never settled skips unoccupying, but it still triggers the value
            // update and is destroyed.
            if(OriginCell != null)
            {
                var cellsOnArea = GridUtility.GetCellsInArea(OriginCell, GridSize);

                cellsOnArea.ForEach(x => x.Unoccupy());

                OriginCell.Unoccupy();
            }

            UpdateGameValues();
            // Unity's Destroy takes effect at the end of the frame, so the object still exists for
            // the rest of this call.
            Destroy(gameObject);
        }

        public virtual void UpdateGameValues()
        {
            GameManager.Instance.GameValues.FreeSpace.ComputeValue();
        }

        private void UpdateRotation()
        {
            // Each rotation maps to a yaw around the world up axis: SOUTH 0, WEST 90, NORTH 180,
            // EAST 270 degrees.
            switch (_placeableRotation)
            {

                case PlaceableRotation.SOUTH:
                    transform.rotation = Quaternion.identity;
                    break;

                case PlaceableRotation.WEST:
                    transform.rotation = Quaternion.Euler(Vector3.up * 90);
                    break;

                case PlaceableRotation.NORTH:
                    transform.rotation = Quaternion.Euler(Vector3.up * 180);
                    break;

                case PlaceableRotation.EAST:
                    transform.rotation = Quaternion.Euler(Vector3.up * 270);
                    break;

                default:
                    break;
                    
            }
        }

        /// <summary>
        /// Capability flags default to true; subclasses override them to refuse rotation, deletion
        /// or interaction.
        /// </summary>
        public virtual bool IsRotatable()
        {
            return true;
        }

        public virtual bool IsDeletable()
        {
            return true;
        }

        public virtual bool IsInteractable()
        {
            return true;
        }

        #endregion
    }

    /// <summary>
    /// GridSize uses IsVertical to decide whether to swap the footprint axes.
    /// </summary>
    public static class PlaceableRotationExtensions
    {
        public static bool IsHorizontal(this PlaceableRotation rotation)
        {
            return rotation == PlaceableRotation.WEST || rotation == PlaceableRotation.EAST;
        }
        public static bool IsVertical(this PlaceableRotation rotation)
        {
            return rotation == PlaceableRotation.NORTH || rotation == PlaceableRotation.SOUTH;
        }
    }
}
