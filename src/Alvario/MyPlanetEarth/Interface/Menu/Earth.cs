/*
 * Drives a draggable globe: mouse input rotates the object in world space, and a chain of
 * coroutines takes over when the player lets go. Once configs are loaded it shows the planet menu,
 * pairs child islands with scenario configs by id, destroys unmatched islands and logs any
 * mismatches. After a release, AfterDragRotation coasts with fading speed, then AutoRotateWhenIdle
 * spins slowly for up to ten seconds before zooming to the intro, then IdleAutoRotate spins faster
 * and shows help after five seconds. One coroutine field holds the running step, and StopCoroutine
 * clears it before most new steps start.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using Alvario.MyPlanetEarth.Configuration;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interface.Menu.Menus;
using Alvario.MyPlanetEarth.Manager;
using UnityEngine;


namespace Alvario.MyPlanetEarth.Interface.Menu
{
    public class Earth : MonoBehaviour
    {
        [Header("Attributes")]
        [SerializeField] private Vector3 normalRotation;
        [SerializeField] private PlanetMenu planetMenu;

        /// <summary>
        /// Filled from child components in Start; islands without a matching scenario are removed
        /// during setup, so afterwards it holds only configured ones.
        /// </summary>
        private List<Island> islands;

        /// <summary>
        /// False between mouse down and mouse up; the auto-rotate loops exit while it is false.
        /// </summary>
        private bool isIdle = true;
        private bool dragAllowed = true;
        /// <summary>
        /// Blocks drag input and also ends the after-drag coast early.
        /// </summary>
        private bool rotationBlocked;

        protected TweenerCore<Quaternion, Vector3, QuaternionOptions> dragTween;

        private Coroutine coroutine;

        private const float START_AUTO_ROTATING_TIMER = 10f;
        private const float IDLE_ROTATION_FACTOR = 2f;
        private const float SHOW_HELP_DISPLAY_TIMER = 5f;

        private const float MAX_AFTER_DRAG_MAGNITUDE = 9f;
        private const float DRAG_FACTOR = 5f;

        public List<Island> Islands => islands;
        
        public bool DragAllowed { set => dragAllowed = value; }
        public bool RotationBlocked { set => rotationBlocked = value; }
        public PlanetMenu PlanetMenu => planetMenu;

        void Start()
        {
            islands = GetComponentsInChildren<Island>().ToList();

            // If configs are not ready yet, setup waits for the load event; SetupEarthLocations
            // unsubscribes itself so it runs only once.
            if (Config.Instance.IsLoaded) SetupEarthLocations();
            else                          Config.Instance.OnConfigsLoaded += SetupEarthLocations;
        }

        private void SetupEarthLocations()
        {
            Config.Instance.OnConfigsLoaded -= SetupEarthLocations;

            planetMenu.Setup(this);
            planetMenu.Show();

            StartIdleAutoRotating();

            // Copied so that removing matched scenarios below leaves the config list intact; debug
            // builds match against every config, other builds only published ones.
            var scenarios = new List<ScenariosJsonTemplate>(Debug.isDebugBuild ? ScenariosJsonTemplate.GetConfigs() : ScenariosJsonTemplate.GetPublishedScenarioConfigs());
            
            var scenariosWithoutIsland = new List<int>();
            
            // Iterates over a copy because unmatched islands are removed from islands inside the
            // loop.
            foreach (var island in new List<Island>(islands))
            {
                var scenario = scenarios.Find(x => x.Id == island.ScenarioId);
                if (scenario != null)
                {
                    island.Setup(scenario);
                    // Removing the match means a second island with the same id finds nothing:
                    // with two islands of id 3, the first is set up, the second is destroyed and 3
                    // lands in the second warning.
                    scenarios.Remove(scenario);
                }
                else
                {
                    if (!scenariosWithoutIsland.Contains(island.ScenarioId))
                        scenariosWithoutIsland.Add(island.ScenarioId);
                    Destroy(island.gameObject);
                    islands.Remove(island);
                }
            }
            
            if(scenarios.Count > 0)
            {
                var list = scenarios.Select(x => x.Id).ToList();
                list.Sort();
                Debug.LogWarning($"The scenarios with the following IDs don't have an island assigned to it: {string.Join(", ", list)}");
            }

            if(scenariosWithoutIsland.Count > 0)
            {
                scenariosWithoutIsland.Sort();
                Debug.LogWarning($"The scenarios with the following IDs don't exist or have more than one island assigned to it: {string.Join(", ", scenariosWithoutIsland)}");
            }
        }
        
        #region AutoRotate
        public void StartAfterDragRotation()
        {
            StopCoroutine();
            coroutine = StartCoroutine(AfterDragRotation());
        }

        IEnumerator AfterDragRotation()
        {
            // Example: mouse Y axis 1, X 0 gives (5,0,0), under the cap of 9, times 10 gives
            // (50,0,0); the timer is then 0.025 * 50 = 1.25 seconds.
            Vector3 drag = START_AUTO_ROTATING_TIMER * Vector3.ClampMagnitude(GetDragDirection(), MAX_AFTER_DRAG_MAGNITUDE);
            WaitForEndOfFrame wait = new WaitForEndOfFrame();
            float timer = 0.025f * drag.magnitude;
            while (timer > 0 && !rotationBlocked)
            {
                yield return wait;
                // Clamping at zero keeps the last frame's rotation from reversing; since rotation
                // is scaled by the shrinking timer, speed falls linearly to zero.
                timer = Mathf.Clamp(timer - Time.deltaTime, 0, timer);
                Rotate(timer * Time.deltaTime * drag);
                if (planetMenu != null) planetMenu.ShowScenarioButtons(); 
            }
            yield return wait;
            
            StartAutoRotatingWhenIdle();
        }

        public void StartAutoRotatingWhenIdle()
        {
            coroutine = StartCoroutine(AutoRotateWhenIdle());
        }

        IEnumerator AutoRotateWhenIdle()
        {
            WaitForEndOfFrame wait = new WaitForEndOfFrame();
            float timer = 0f;
            // Ends when drag becomes disallowed or isIdle turns false, or after ten seconds; each
            // exit leads into IdleAutoRotate.
            while (isIdle && IsDragAllowed())
            {
                yield return wait;
                Rotate(Time.deltaTime * normalRotation);
                timer += Time.deltaTime;
                if (timer > START_AUTO_ROTATING_TIMER)
                {
                    if (planetMenu != null)
                    {
                        planetMenu.ZoomToIntro();
                        planetMenu.HideScenarioButtons();
                    }
                    break;
                }
            }
            yield return wait;
            
            StartIdleAutoRotating();
        }

        public void StartIdleAutoRotating()
        {
            StopCoroutine();
            coroutine = StartCoroutine(IdleAutoRotate());
        }

        IEnumerator IdleAutoRotate()
        {
            WaitForEndOfFrame wait = new WaitForEndOfFrame();
            float timer = 0;
            while (isIdle && IsDragAllowed())
            {
                yield return wait;
                Rotate(IDLE_ROTATION_FACTOR * Time.deltaTime * normalRotation);
                timer += Time.deltaTime;
                // Once past five seconds, ShowHelpDisplay is called on every frame the loop keeps
                // running.
                if(timer > SHOW_HELP_DISPLAY_TIMER) planetMenu.ShowHelpDisplay();
            }
        }
        
        public void StartExitAutoRotating()
        {
            StopCoroutine();
            coroutine = StartCoroutine(ExitAutoRotate());
        }

        /// <summary>
        /// Never finishes by itself; only StopCoroutine or disabling the object ends it.
        /// </summary>
        IEnumerator ExitAutoRotate()
        {
            WaitForEndOfFrame wait = new WaitForEndOfFrame();
            while (true)
            {
                yield return wait;
                Rotate(Time.deltaTime * normalRotation);
            }
        }

        /// <summary>
        /// Nulling the field after stopping makes repeated calls harmless; the inner call with an
        /// argument resolves to Unity's own StopCoroutine.
        /// </summary>
        public void StopCoroutine()
        {
            if (coroutine != null)
            {
                StopCoroutine(coroutine);
                coroutine = null;
            }
        }
        #endregion

        #region Inputs
        void OnMouseDown()
        {
            // Ignored while configs are unloaded, dragging is disabled or rotation is blocked.
            if (!IsDragAllowed()) return;
            
            // Stops any running rotation step so the grabbed globe is held still.
            StopCoroutine();
            isIdle = false;
            if (planetMenu != null)
            {
                planetMenu.ZoomToPlanet();
                planetMenu.HideHelpDisplay();
            }
            
            var selectedIsland = GetSelectedIsland();
            if (selectedIsland != null)
            {
                SoundManager.Instance.PlayButtonClick();
                selectedIsland.ScenarioButton.Selected();
            }
            else
            {
                SoundManager.Instance.PlayEarthGrab(); 
            }
        }

        private Island GetSelectedIsland()
        {
            var hits = Physics.RaycastAll(planetMenu.Cam.ScreenPointToRay(UnityEngine.Input.mousePosition), 100);
            foreach (var hit in hits)
            {
                // Looks two levels up from each hit collider for an Island and returns the first
                // focused one found among the hits.
                var obj = hit.collider.transform.parent.parent;
                if (obj == null) continue;
                var island = obj.GetComponent<Island>();
                if (island == null) continue;
                if (!island.Focused) continue;

                return island;
            }

            return null;
        }

        void OnMouseDrag()
        {
            if (!IsDragAllowed()) return;
            
            // Vertical mouse movement turns the globe about world X, horizontal movement about
            // world Y with the sign flipped.
            Rotate(GetDragDirection());
            if (planetMenu != null)
            {
                planetMenu.ShowScenarioButtons();
            }
        }

        void OnMouseUp()
        {
            if (!IsDragAllowed()) return;
            
            // The coroutine runs up to its first yield right away, so the coast direction comes
            // from this frame's mouse delta.
            StartAfterDragRotation();
            SoundManager.Instance.PlayEarthRelease();
            isIdle = true;
        }

        private bool IsDragAllowed()
        {
            return Config.Instance.IsLoaded && dragAllowed && !rotationBlocked;
        }

        private void Rotate(Vector3 direction)
        {
            // World space keeps the axes fixed no matter how the globe is already turned.
            transform.Rotate(direction, Space.World);
        }
        
        private Vector3 GetDragDirection()
        {
            return DRAG_FACTOR * new Vector3(UnityEngine.Input.GetAxis("Mouse Y"), -UnityEngine.Input.GetAxis("Mouse X"), 0);
        }
        #endregion
    }
}
