/*
 * Lets the player pan and zoom a top-down camera while placing a shop item or editing an existing
 * building on the grid. On start it pauses processes, hides pins and tweens the camera upward.
 * Drags and clicks are ignored until that tween finishes. A click is raycast onto the ground,
 * mapped to a grid cell, and then either selects a building for editing or moves the shop item
 * there, depending on the PlacementContext type. Place, rotate and delete all read and change that
 * same context, and OnEnd undoes any placeable that was not settled.
 */
using DG.Tweening;
using Alvario.Modules.Input;
using Alvario.MyPlanetEarth.Grids;
using UnityEngine;
using UnityEngine.EventSystems;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Grids.Cells;
using Alvario.MyPlanetEarth.Environment.World;
using Alvario.MyPlanetEarth.IngameLevelEditor;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Interactables.Buildings;
using Alvario.MyPlanetEarth.Interface.GUI;
using System.Collections.Generic;
using Alvario.MyPlanetEarth.Interface.Effects;

namespace Alvario.MyPlanetEarth.Input
{
    public class NavigationInputMode : IInputMode
    {
        /// <summary>
        /// Added to the camera's current position at start, so the camera rises 50 units and shifts
        /// 100 units along world z from wherever it was.
        /// </summary>
        private readonly Vector3 INITIAL_CAMERA_OFFSET = new Vector3(0, 50, 100);
        /// <summary>
        /// Euler angles (90, 0, 0) point the camera straight down, which is why viewport y drives
        /// world z in OnMove.
        /// </summary>
        private readonly Vector3 CAMERA_ROTATION = new Vector3(90, 0, 0);

        private Camera camera;
        private Vector3 lastScreenPosition;
        /// <summary>
        /// isPlacingAllowed stays false until the 0.5 second entry tween completes, so drags and
        /// clicks during the animation do nothing.
        /// </summary>
        private bool paused, isPlacingAllowed;

        /// <summary>
        /// OnZoom clamps the field of view to this range; the entry tween goes to MAX_FOV, so the
        /// mode opens fully zoomed out.
        /// </summary>
        private const float MIN_FOV = 30;
        private const float MAX_FOV = 60;
        
        public bool Paused { get => paused; set => paused = value; }


        /// <summary>
        /// Shared by every method below: it holds the current placeable, selected cell, initial
        /// rotation and multi-placement history, and its type picks shop or edit behaviour.
        /// </summary>
        private readonly PlacementContext _placementContext = new PlacementContext();

        private bool ShopContext => _placementContext.ContextType == PlacementContextType.BUY_FROM_SHOP;
        private bool EditContext => _placementContext.ContextType == PlacementContextType.EDIT_MAP;

        /// <summary>
        /// OnStart reads the context type and placement index set up here, so the context must be
        /// configured before the mode starts.
        /// </summary>
        public NavigationInputMode(Placeable placeable)
        {
            _placementContext.Setup(placeable);
        }

        public void OnStart()
        {
            PinManager.Instance.HideAllPins();
            ProcessManager.Instance.Pause();

            camera = GameManager.Instance.Camera;

            // All three tweens are inserted at time 0, so they run in parallel and OnComplete
            // fires once, after 0.5 seconds.
            Sequence sequence = DOTween.Sequence();

            sequence.Insert(0, camera.transform.DOMove(camera.transform.position + INITIAL_CAMERA_OFFSET, 0.5f));
            sequence.Insert(0, camera.transform.DORotate(CAMERA_ROTATION, 0.5f));
            sequence.Insert(0, camera.DOFieldOfView(MAX_FOV, 0.5f));

            sequence.OnComplete(() =>
            {
                isPlacingAllowed = true;
            });

            HUD hud = HUD.Instance;
            hud.HideButtonBar();
            hud.NavigationMenu.Show(this);
            // In edit context the buttons start disabled and are only enabled once a building is
            // clicked in SelectBuildingForEdit.
            hud.NavigationMenu.PlaceButton.interactable = ShopContext;
            hud.NavigationMenu.RotateButton.interactable = ShopContext && _placementContext.Placeable.IsRotatable();
            hud.NavigationMenu.DeleteButton.interactable = ShopContext;

            // The shop item is moved straight to a predicted cell, so it is visible before the
            // first click.
            if (ShopContext)
            {
                SelectPlacementCell(PlacementPrediction.InitialPlacementCell(_placementContext.PlacementIndex, _placementContext.Placeable));
            }
        }

        public void OnEnd()
        {
            PinManager.Instance.ShowAllPins();
            ProcessManager.Instance.Unpause();

            HUD.Instance.ShowButtonBar();
            BaseGrid.Instance.GridDisplay.HideGrid();

            // In shop context this deletes the unplaced item; in edit context it restores the
            // rotation the building had when it was selected.
            ResetPlaceable();
        }

        public void OnPress(Vector3 obj)
        {
            // Viewport coordinates run from 0 to 1, so drag distance does not depend on screen
            // resolution.
            lastScreenPosition = camera.ScreenToViewportPoint(obj);
        }

        public void OnMove(Vector3 obj)
        {
            if (Paused || !isPlacingAllowed)
            {
                return;
            }

            Vector3 newPosition = camera.ScreenToViewportPoint(obj);

            if (lastScreenPosition != newPosition)
            {
                // The timestep is capped at 0.01. For example, a drag setting of 1 with a 0.02
                // fixed step gives 1 * 14000 * 0.01 = 140 world units per full viewport width.
                float speed =  SettingsManager.Instance.InputSetting.mouseDragSpeed * 14000 * Mathf.Min(Time.fixedUnscaledDeltaTime, 0.01f);

                // Moving the pointer right gives a negative delta and moves the camera left, so
                // the map follows the pointer. Both axes are clamped to ±400 and height is kept.
                float x = Mathf.Clamp(camera.transform.position.x + (lastScreenPosition.x - newPosition.x) * speed, -400, 400);
                float z = Mathf.Clamp(camera.transform.position.z + (lastScreenPosition.y - newPosition.y) * speed, -400, 400);

                camera.transform.position = new Vector3(x, camera.transform.position.y, z);
            }

            // Updated on every move so the next delta is measured from this position.
            lastScreenPosition = newPosition;
        }

        public void OnZoom(float obj)
        {
            if (Paused)
            {
                return;
            }

            // Positive input narrows the field of view, which zooms in. For example, 60 - 30 / 3 =
            // 50, and the result is clamped to the 30 to 60 range.
            camera.fieldOfView = Mathf.Clamp(camera.fieldOfView - obj / 3, MIN_FOV, MAX_FOV);
        }

        public void OnClick(Vector3 obj)
        {
            // Without the UI check, pressing a menu button would also select the cell behind it.
            if (Paused || !isPlacingAllowed || IsInputOverUI(obj))
            {
                return;
            }

            Ray ray = camera.ScreenPointToRay(obj);

            // Only Ground and Water layers are hit, within 1000 units; buildings are reached
            // through the cell's Placeable rather than the ray.
            if (!Physics.Raycast(ray, out RaycastHit hit, 1000, LayerMask.GetMask("Ground", "Water")))
            {
                return;
            }

            BaseCell cell = BaseGrid.Instance.GetCell(hit.point);

            if (cell == null)
            {
                return;
            }

            if (EditContext)
            {
                if (cell.Placeable == null)
                {
                    return;
                }

                Building newBuilding = cell.Placeable.GetComponent<Building>();

                // Clicking the building that is already selected is ignored, so its pending
                // rotation is not reset.
                if (newBuilding != null && newBuilding != _placementContext.Placeable)
                {
                    SelectBuildingForEdit(newBuilding);
                }
            } else if (ShopContext)
            {
                SelectPlacementCell(cell);
            }
        }

        /// <summary>
        /// Any UI raycast hit counts, not just interactive controls.
        /// </summary>
        private bool IsInputOverUI(Vector3 obj)
        {
            PointerEventData data = new PointerEventData(EventSystem.current);
            data.position = obj;

            List<RaycastResult> list = new List<RaycastResult>();

            EventSystem.current.RaycastAll(data, list);

            return list.Count > 0;
        }

        private void SelectBuildingForEdit(Building newBuilding)
        {
            if (!newBuilding.IsInteractable())
            {
                return;
            }

            // Restores the previously selected building's rotation before switching to the new
            // one.
            ResetPlaceable();

            _placementContext.Placeable = newBuilding;
            _placementContext.SelectedCell = _placementContext.Placeable.OriginCell;
            // Stored so ResetPlaceable can undo rotations made before the building is placed.
            _placementContext.InitialRotation = _placementContext.Placeable.Rotation;

            List<BaseCell> cells = GridUtility.GetCellsInArea(_placementContext.SelectedCell, _placementContext.Placeable.GridSize);
            BaseGrid.Instance.GridDisplay.ShowGrid(cells);

            HUD hud = HUD.Instance;
            hud.NavigationMenu.PlaceButton.interactable = true;
            hud.NavigationMenu.RotateButton.interactable = _placementContext.Placeable.IsRotatable();
            hud.NavigationMenu.DeleteButton.interactable = _placementContext.Placeable.IsDeletable();

            // Deleting is always allowed in the level editor
            if (IngameLevelEditorManager.Instance.InEditor)
            {
                hud.NavigationMenu.DeleteButton.interactable = true;
            }
        }

        private void SelectPlacementCell(BaseCell cell)
        {
            // The grid is shown around the placement index, then the footprint under the chosen
            // cell is highlighted and the object is moved onto it.
            BaseGrid.Instance.GridDisplay.ShowGrid(_placementContext.PlacementIndex);

            HandleRoadSelection(cell);

            _placementContext.SelectedCell = cell;

            List<BaseCell> cells = GridUtility.GetCellsInArea(_placementContext.SelectedCell, _placementContext.Placeable.GridSize);

            BaseGrid.Instance.GridDisplay.HoverCells(cells);

            _placementContext.Placeable.transform.position = GridUtility.GetPlacementPosition(cells);
            // Height is forced to 0, so the placeable rests on the ground plane whatever height
            // GetPlacementPosition returns.
            _placementContext.Placeable.transform.position = new Vector3(_placementContext.Placeable.transform.position.x, 0, _placementContext.Placeable.transform.position.z);
        }

        private void HandleRoadSelection(BaseCell cell)
        {
            if (_placementContext.Placeable != null && _placementContext.Placeable.GetComponent<Road>() != null)
            {
                _placementContext.Placeable.GetComponent<Road>().SetOrientations(cell);
            }
        }

        public void ResetPlaceable()
        {
            // A null placeable, for example after ResetNavigationMenu, leaves nothing to undo.
            if (_placementContext.Placeable == null)
            {
                return;
            }

            if (ShopContext)
            {
                _placementContext.Placeable.Delete();
            }
            else
            {
                _placementContext.Placeable.Rotation = _placementContext.InitialRotation;
            }
        }

        public void PlacePlaceable()
        {
            var result = _placementContext.ValidatePlacement();
            // On an invalid placement the error text is shown and the selection stays, so the
            // player can pick another cell.
            if (result != PlacementValidationResult.VALID)
            {
                TextEffects.SpawnPlacingError(_placementContext.Placeable, result);
                return;
            }


            if (ShopContext && _placementContext.Placeable is Building building)
            {
                building.SettleFromShop(_placementContext.SelectedCell);
            }
            else
            {
                _placementContext.Placeable.Settle(_placementContext.SelectedCell);
            }


            // After settling a shop item, a cursor placeable repeats with the same object and a
            // multi placeable loads the next one; anything else ends placement.
            if (ShopContext && _placementContext.Placeable is ICursorPlaceable cp)
            {
                HandleCursorPlaceable(cp);
            }
            else if (ShopContext && _placementContext.Placeable is IMultiPlaceable multiPlaceable)
            {
                HandleMultiplaceable(multiPlaceable);
            }
            else
            {
                ResetNavigationMenu();
            }
        }

        private void HandleMultiplaceable(IMultiPlaceable multiPlaceable)
        {
            var operation = multiPlaceable.LoadNextPlaceable();

            if (operation != null)
            {
                // Loading is asynchronous: until OnDone fires, Placeable still refers to the
                // settled object, whose rotation is copied to the new one.
                operation.OnDone += (x) => InstantiateMultiplaceable(x.Asset);
            }
            else
            {
                ResetNavigationMenu();
            }
        }

        private void InstantiateMultiplaceable(GameObject prefab)
        {
            if (prefab == null)
            {
                ResetNavigationMenu();
                return;
            }

            Placeable placeable = BuildingManager.InstantiatePlaceable(prefab);
            placeable.Rotation = _placementContext.Placeable.Rotation;

            // The cast assumes the previous placeable is also a Field, and its Plantfarm carries
            // over to the new one.
            if (placeable is Field)
            {
                (placeable as Field).Plantfarm = ((Field)_placementContext.Placeable).Plantfarm;
            }

            // The settled cell is recorded and the index updated before predicting, so
            // NextMultiplaceableCell sees the new history.
            _placementContext.MultiPlaceableHistory.Add(_placementContext.SelectedCell);
            _placementContext.Placeable = placeable;
            _placementContext.UpdatePlacementIndex();

            SelectPlacementCell(PlacementPrediction.NextMultiplaceableCell(_placementContext));
        }

        private void HandleCursorPlaceable(ICursorPlaceable cursorPlaceable)
        {
            // While the currency check passes, the same object is reused and moved to the next
            // predicted cell; otherwise ResetPlaceable deletes it in shop context and the menu
            // closes.
            if (cursorPlaceable.CheckCurrency())
            {
                _placementContext.MultiPlaceableHistory.Add(_placementContext.SelectedCell);
                _placementContext.UpdatePlacementIndex();

                SelectPlacementCell(PlacementPrediction.NextMultiplaceableCell(_placementContext));
            }
            else
            {
                ResetPlaceable();
                ResetNavigationMenu();
            }
        }

        public void RotatePlaceable()
        {
            Placeable placeable = _placementContext.Placeable;

            if (!placeable.IsRotatable())
            {
                return;
            }

            // In edit context a non-square placeable advances two rotation steps per press; every
            // other case advances one.
            if (EditContext && !placeable.IsSquare)
            {
                placeable.Rotation += 2;
            }
            else
            {
                placeable.Rotation++;
            }

            // The footprint highlight is refreshed so it matches the placeable after the rotation.
            List<BaseCell> cells = GridUtility.GetCellsInArea(_placementContext.SelectedCell, _placementContext.Placeable.GridSize);

            BaseGrid.Instance.GridDisplay.HoverCells(cells);
        }

        public void DeletePlaceable()
        {
            if (EditContext)
            {
                // Edit context shows the delete popup and restores rotation; shop context deletes
                // the unplaced item outright. Both then clear the selection.
                _placementContext.Placeable.ShowDeletePopup();
                ResetPlaceable();
            }
            else if (ShopContext)
            {
                _placementContext.Placeable.Delete();
            }

            ResetNavigationMenu();
        }

        private void ResetNavigationMenu()
        {
            // Clearing Placeable first turns any later ResetPlaceable call into a no-op.
            _placementContext.Placeable = null;

            // Edit context keeps the menu open with its buttons disabled so another building can
            // be picked; shop context closes the menu.
            if (EditContext)
            {
                HUD.Instance.NavigationMenu.PlaceButton.interactable = false;
                HUD.Instance.NavigationMenu.RotateButton.interactable = false;
                HUD.Instance.NavigationMenu.DeleteButton.interactable = false;
                BaseGrid.Instance.GridDisplay.HideGrid();
            }
            else if (ShopContext)
            {
                HUD.Instance.NavigationMenu.Hide();
            }
        }

        /// <summary>
        /// The remaining input callbacks have no behaviour in this mode.
        /// </summary>
        public void OnActiveInput(Vector3 obj)
        {
        }

        public void OnContinue()
        {
        }

        public void OnPause()
        {
        }

        public void OnPositionHold(Vector3 obj)
        {
        }

        public void OnRelease(Vector3 obj)
        {
        }

        public void OnRotate(float val)
        {

        }

        public void OnUpdate()
        {
        }
    }
}
