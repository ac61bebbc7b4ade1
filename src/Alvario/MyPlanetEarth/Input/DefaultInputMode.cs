/*
 * Drives the camera for the default play mode, turning press, drag, rotate, zoom and click input
 * into camera movement and into interaction with placeables that a click hits. OnStart caches the
 * game camera and its field of view, then tweens it to the fixed height and the default tilt while
 * a tweening flag blocks dragging and rotating. OnPress stores a viewport point that each OnMove
 * compares with the new pointer position and then replaces. Dragging, rotating and zooming all
 * return early while the sequence manager reports a running sequence. The static helpers tween the
 * shared GameManager camera without needing an instance.
 */
using DG.Tweening;
using System;
using UnityEngine;
using Alvario.Modules.Input;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interactables.Buildings;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Interactables.Buildings.SocialBuildings;
using Alvario.MyPlanetEarth.Interface.GUI;
using Alvario.MyPlanetEarth.Grids;
using Alvario.MyPlanetEarth.IngameLevelEditor;
using Alvario.MyPlanetEarth.Grids.Cells;
using Alvario.MyPlanetEarth.Environment.World;

namespace Alvario.MyPlanetEarth.Input
{
    /// <summary>
    /// Handles the controls while clicking the game. Swiping is used to move the camera.
    /// Placing buildings is not done here.
    /// </summary>
    [Serializable]
    public class DefaultInputMode : IInputMode
    {
        /// <summary>
        /// Pitch of 55 degrees on X tilts the camera down toward the map; it is applied by both the
        /// static helpers and OnStart.
        /// </summary>
        public static Vector3 DEFAULT_CAMERA_ROTATION = new Vector3(55, 0, 0);

        public const float CAMERA_HEIGHT = 140;
        public const float MOVE_SPEED = 14000;
        /// <summary>
        /// Half-width of the square the camera position is clamped to on X and Z, so both run from
        /// -400 to 400.
        /// </summary>
        public const float MAP_BOUNDS = 400;
        /// <summary>
        /// How far the camera sits behind (toward negative Z) the point it focuses.
        /// </summary>
        public const float NAVIGATION_OFFSET = 100;

        /// <summary>
        /// Offset in the camera's local space that marks the pivot OnRotate orbits around, 150
        /// units ahead along its view.
        /// </summary>
        public readonly Vector3 VIEW_OFFSET = new Vector3(0, 0, 150);
        public bool Paused { get => paused; set => paused = value; }

        private Vector3 dragPosition = Vector3.zero;
        private Camera camera;
        /// <summary>
        /// Set to the camera's field of view the first time OnStart runs, and used from then on as
        /// the widest zoom OnZoom allows.
        /// </summary>
        private float baseFOV = 60;
        private bool paused, tweening;

        /// <summary>
        /// Moves the camera to focus the given building.
        /// </summary>
        public static void MoveCameraFocus(Building building, float duration = 2)
        {
            // A missing building leaves the camera where it is; it still rotates only when a
            // building is given.
            if (building == null)
            {
                return;
            }

            ResetCameraRotation();

            Vector3 target = building.transform.position;
            target.y = CAMERA_HEIGHT;
            // For a building at (50, 0, 20) the target is (50, 140, -80).
            target.z -= NAVIGATION_OFFSET;

            GameManager.Instance.Camera.transform.DOMove(target, duration).SetEase(Ease.OutCubic);
        }

        /// <summary>
        /// Used for starting a game to initiate building placement mode.
        /// </summary>
        public static void PlayCameraTransition()
        {
            // Places the camera at (0, 140, 0) before the one-second move to the Townhall.
            GameManager.Instance.Camera.transform.position = Vector3.zero + Vector3.up * CAMERA_HEIGHT;

            MoveCameraFocus(BuildingManager.Instance.GetSocialBuilding<Townhall>(), 1);
        }

        public static void ResetCameraRotation()
        {
            GameManager.Instance.Camera.transform.DORotate(DEFAULT_CAMERA_ROTATION, 0.5f, RotateMode.Fast);
        }

        public void OnStart()
        {
            // The camera and its base field of view are cached only once, so later zoom changes do
            // not raise the zoom limit.
            if (camera == null)
            {
                camera = GameManager.Instance.Camera;
                baseFOV = camera.fieldOfView;
            }

            Vector3 focusPosition = new Vector3(camera.transform.position.x, CAMERA_HEIGHT, camera.transform.position.z - NAVIGATION_OFFSET);

            // Blocks OnMove and OnRotate until both half-second tweens in the sequence finish.
            tweening = true;

            Sequence sequence = DOTween.Sequence();

            sequence.Insert(0, camera.transform.DOMove(focusPosition, 0.5f));
            sequence.Insert(0, camera.transform.DORotate(DEFAULT_CAMERA_ROTATION, 0.5f, RotateMode.Fast));
            sequence.OnComplete(() =>
            {
                tweening = false;
            });
        }

        public void OnEnd()
        {
            camera.transform.DOKill(false);
        }

        public void OnPress(Vector3 obj)
        {
            if (GameManager.Instance.SequenceManager.InSequence())
            {
                return;
            }

            if (Paused)
            {
                return;
            }

            // Stored in viewport units (0 to 1), so drag distance does not depend on screen
            // resolution.
            dragPosition = camera.ScreenToViewportPoint(obj);
        }

        public void OnMove(Vector3 obj)
        {
            if (GameManager.Instance.SequenceManager.InSequence())
            {
                return;
            }

            if (Paused || tweening)
            {
                return;
            }

            Vector3 newPosition = camera.ScreenToViewportPoint(obj);
            // Negated so the view follows the pointer: dragging right by 0.1 gives an X direction
            // of -0.1, moving the camera left.
            Vector3 direction = -(newPosition - dragPosition);
            // Viewport Y becomes world Z so vertical drags pan across the ground plane instead of
            // changing height.
            direction = new Vector3(direction.x, 0, direction.y);

            // The step is capped at 0.01 seconds, so with a delta of 0.02 the speed is
            // mouseDragSpeed × 140.
            float speed = SettingsManager.Instance.InputSetting.mouseDragSpeed * MOVE_SPEED * Mathf.Min(Time.fixedUnscaledDeltaTime, 0.01f);

            // Translate uses the camera's local axes, so the tilted forward axis also shifts
            // height; ApplyCameraBounds resets it.
            camera.transform.Translate(direction * speed);
            ApplyCameraBounds();

            dragPosition = newPosition;
        }

        private void ApplyCameraBounds()
        {
            // Clamps X and Z to ±400 and forces Y back to the fixed height, e.g. (520, 150, -30)
            // becomes (400, 140, -30).
            camera.transform.position = new Vector3(Mathf.Clamp(camera.transform.position.x, -MAP_BOUNDS, MAP_BOUNDS),
                CAMERA_HEIGHT,
                Mathf.Clamp(camera.transform.position.z, -MAP_BOUNDS, MAP_BOUNDS));
}

        public void OnRotate(float value)
        {
            if (GameManager.Instance.SequenceManager.InSequence())
            {
                return;
            }

            if (Paused || tweening)
            {
                return;
            }

            Vector3 position = camera.transform.rotation * VIEW_OFFSET;

            // Orbiting the point 150 units ahead around world up turns the view about what the
            // camera looks at, not about the camera itself.
            camera.transform.RotateAround(camera.transform.position + position, Vector3.up, value);
        }

        public void OnClick(Vector3 value)
        {
            if (Paused)
            {
                return;
            }

            Ray ray = camera.ScreenPointToRay(value);

            // Clicks over UI are ignored, and the ray only tests colliders on the "Placeable"
            // layer.
            if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject() 
                && Physics.Raycast(ray, out RaycastHit hit, 99999f, LayerMask.GetMask("Placeable")))
            {
                Placeable placeable = hit.collider.GetComponent<Placeable>();

                if (placeable == null)
                {
                    return;
                }

                // Special case for roads while in the level editor.
                bool isRoadNotInEditor = placeable is Road && !(placeable is Road && IngameLevelEditorManager.Instance != null && IngameLevelEditorManager.Instance.InEditor);
                // Roads react to clicks only while the in-game level editor is active.
                if (isRoadNotInEditor)
                {
                    return;
                }

                // Special case for resources while in level editor.
                bool isResourceInEditor = placeable is MapResource && IngameLevelEditorManager.Instance != null && IngameLevelEditorManager.Instance.InEditor && placeable is MapResource;
                // Fields never interact, map resources only interact in the editor, and every
                // other placeable interacts.
                if (!(placeable is Field) && (!(placeable is MapResource) || isResourceInEditor))
                {
                    placeable.Interact();
                }
            }
        }

        public void OnZoom(float value)
        {
            if (GameManager.Instance.SequenceManager.InSequence())
            {
                return;
            }

            // Each unit of input narrows the field of view by a third of a degree, e.g. 60 with
            // value 30 gives 50, kept between 30 and baseFOV.
            camera.fieldOfView = Mathf.Clamp(camera.fieldOfView - value / 3, 30, baseFOV);
        }

        public void OnPositionHold(Vector3 obj)
        {
        }

        public void OnContinue()
        {
        }

        public void OnPause()
        {
        }

        public void OnActiveInput(Vector3 obj)
        {
        }

        public void OnUpdate()
        {
        }

        public void OnRelease(Vector3 obj)
        {
        }
    }
}
