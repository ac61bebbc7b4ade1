/*
 * Runs the planet screen menu. It moves the camera and scales the title between intro, planet,
 * island and exit views with DOTween, and spawns a scenario button for each island that turns into
 * a circular focus area facing the camera. Setup must run first: it stores the Earth that Update,
 * Open and the selection methods use, and wires the settings, dev scenarios and undo buttons.
 * Selecting a button zooms to its island and shows the task and save file panels. Undo either
 * clears that selection, which goes back to the planet view and button spawning, or opens the exit
 * view.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TMPro;
using Alvario.MyPlanetEarth.Interface.Menu.Menus.Helper;
using Alvario.MyPlanetEarth.Manager;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Menu.Menus
{
    public class PlanetMenu: MonoBehaviour
    {
        [Header("Attributes")]
        [SerializeField]
        private float focusAreaRadius;

        [Header("Prefabs")]
        [SerializeField]
        private ScenarioButton scenarioButtonPrefab;

        [Header("References")]
        [SerializeField]
        private RectTransform scenarioNameCenter;
        [SerializeField]
        private RectTransform title;
        [SerializeField]
        private UIAnimationObject helpDisplayer;
        [SerializeField]
        private ExitDisplayer exitDisplayer;
        [SerializeField]
        private RectTransform leftScenarioButtonParent;
        [SerializeField]
        private TaskDisplayer taskDisplayer;
        [SerializeField]
        private RectTransform rightScenarioButtonParent;
        [SerializeField]
        private SaveFileDisplayer saveFileDisplayer;
        [SerializeField]
        private Button settingsButton;
        [SerializeField]
        private Button undoButton;
        [SerializeField]
        private Button ingameEditorButton;
        [SerializeField]
        private Button devScenariosButton;
        [SerializeField]
        private TMP_Text configVersionText;

        private readonly Vector3 CAM_INTRO_POSITION = new Vector3(0, 2.25f, -19.0f);
        private readonly Vector3 CAM_PLANET_POSITION = new Vector3(0, 2, -22);
        /// <summary>
        /// The island position and look values are offsets that ZoomToIsland rotates by the
        /// island's rotation, so they follow the island as the planet turns.
        /// </summary>
        private readonly Vector3 CAM_ISLAND_POSITION = new Vector3(0, 10, -6);
        private readonly Vector3 CAM_ISLAND_LOOK_DIRECTION = new Vector3(0, 8, -6);
        private readonly Vector3 CAM_EXIT_POSITION = new Vector3(0, 8, -10);

        /// <summary>
        /// Gates Update; while false, no buttons are created, moved or removed per frame.
        /// </summary>
        private bool _showScenarioButtons;
        private Earth _earth;
        private List<ScenarioButton> scenarioButtons = new List<ScenarioButton>();
        /// <summary>
        /// Survives HideScenarioButtons, which skips it, so the chosen button stays while the
        /// others go away.
        /// </summary>
        private ScenarioButton selectedButton;

        /// <summary>
        /// Kept so KillTweens can stop a running zoom before the next one starts, so two tweens
        /// never fight over the camera.
        /// </summary>
        private Tweener camMoveTween;
        private Tweener camRotateTween;
        private Tweener titleScaleTween;

        private const float ANIMATION_DURATION = 1.0f;
        private const float TITLE_INTRO_SCALE = 1.0f;
        private const float TITLE_PLANET_SCALE = 0.7f;
        /// <summary>
        /// A scale of zero hides the title while zoomed onto an island.
        /// </summary>
        private const float TITLE_ISLAND_SCALE = 0.0f;
        private const float TITLE_EXIT_SCALE = 1.0f;

        public float FocusAreaRadius => focusAreaRadius;
        public RectTransform ScenarioNameCenter => scenarioNameCenter;
        public bool IsButtonSelected => selectedButton != null;
        
        public Camera Cam => GameManager.Instance.Camera;
        private Coroutine selectCoroutine;

        public void Setup(Earth earth)
        {
            _earth = earth;

            SavegameManager.Instance.Setup();
            LevelManager.Instance.LoadingFinished = false;
            
            exitDisplayer.Setup(this);

            // Placed instantly, without a tween, so a later ZoomToIntro animates from a known
            // start.
            Cam.transform.position = CAM_INTRO_POSITION;

            // Clearing listeners first means a repeated Setup does not stack handlers, which would
            // open the menu and play the click once per call.
            settingsButton.onClick.RemoveAllListeners();
            settingsButton.onClick.AddListener(Open<PlanetSettingsMenu>);
            settingsButton.onClick.AddListener(SoundManager.Instance.PlayButtonClick);

            devScenariosButton.onClick.RemoveAllListeners();
            devScenariosButton.onClick.AddListener(Open<ScenarioMenu>);
            devScenariosButton.onClick.AddListener(SoundManager.Instance.PlayButtonClick);
            
            undoButton.onClick.RemoveAllListeners();
            undoButton.onClick.AddListener(Undo);
            undoButton.onClick.AddListener(SoundManager.Instance.PlayButtonClick);
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
        
        /// <summary>
        /// Puts the planet back to its free state before leaving: clears any selection, re-enables
        /// drag and rotation, hides every panel and button and zooms to the planet, then hides this
        /// menu and shows T.
        /// </summary>
        private void Open<T>() where T : BaseMenu
        {
            if (selectedButton != null)
            {
                ScenarioUnselected();
            }

            _earth.DragAllowed = true;
            _earth.RotationBlocked = false;

            helpDisplayer.Hide();
            exitDisplayer.Hide();
            taskDisplayer.Hide();
            saveFileDisplayer.Hide();
            HideScenarioButtons();
            ZoomToPlanet();
            
            Hide();
            MenuManager.Instance.ShowMenu<T>();
        }
        
        private void Undo()
        {
            if (IsButtonSelected)
            {
                ScenarioUnselected();
            }
            else
            {
                ShowExitDisplayer();
            }
        }

        /// <summary>
        /// Hides the undo button while the exit view is up; HideExitDisplayer shows it again. Earth
        /// rotation is blocked and its coroutine stopped before the exit auto rotation starts.
        /// </summary>
        public void ShowExitDisplayer()
        {
            if (selectCoroutine != null)
            {
                StopCoroutine(selectCoroutine);
                selectCoroutine = null;
            }

            undoButton.gameObject.SetActive(false);

            _earth.RotationBlocked = true;
            _earth.StopCoroutine();
            
            helpDisplayer.Hide();
            exitDisplayer.Show(TITLE_EXIT_SCALE);
            HideScenarioButtons();
            ZoomToExit();
            _earth.StartExitAutoRotating();
        }

        /// <summary>
        /// Goes through UnselectAnimation, so it returns to the planet view and turns button
        /// spawning back on, but it leaves selectedButton as it is.
        /// </summary>
        public void HideExitDisplayer()
        {
            undoButton.gameObject.SetActive(true);
            
            _earth.RotationBlocked = false;
            _earth.StopCoroutine();
            
            UnselectAnimation();
        }

        public void ZoomToIntro()
        {
            KillTweens();
            // The intro zoom runs five times as long as the others, 5 seconds with
            // ANIMATION_DURATION at 1.
            camMoveTween = Cam.transform.DOMove(CAM_INTRO_POSITION, ANIMATION_DURATION * 5);
            camRotateTween = Cam.transform.DORotateQuaternion(Quaternion.identity, ANIMATION_DURATION * 5);
            titleScaleTween = title.DOScale(TITLE_INTRO_SCALE, ANIMATION_DURATION * 5);
        }

        public void ZoomToPlanet()
        {
            KillTweens();
            camMoveTween = Cam.transform.DOMove(CAM_PLANET_POSITION, ANIMATION_DURATION);
            camRotateTween = Cam.transform.DORotateQuaternion(Quaternion.identity, ANIMATION_DURATION);
            titleScaleTween = title.DOScale(TITLE_PLANET_SCALE, ANIMATION_DURATION);
        }

        public void ZoomToIsland(Island island)
        {
            KillTweens();
            // TransformDirection applies only the island's rotation, not its position; for an
            // unrotated island pos stays (0, 10, -6).
            var pos = island.transform.TransformDirection(CAM_ISLAND_POSITION);
            camMoveTween = Cam.transform.DOMove(pos, ANIMATION_DURATION);
            
            var lookDir = island.transform.TransformDirection(CAM_ISLAND_LOOK_DIRECTION);
            // Forward points from the rotated look offset to the island, and pos is used as the up
            // vector.
            var rot = Quaternion.LookRotation(island.transform.position - lookDir, pos);
            camRotateTween = Cam.transform.DORotateQuaternion(rot, ANIMATION_DURATION);
            
            titleScaleTween = title.DOScale(TITLE_ISLAND_SCALE, ANIMATION_DURATION);
        }
        
        public void ZoomToExit()
        {
            KillTweens();
            // The exit zoom runs half as long, 0.5 seconds.
            camMoveTween = Cam.transform.DOMove(CAM_EXIT_POSITION, ANIMATION_DURATION * 0.5f);
            camRotateTween = Cam.transform.DORotateQuaternion(Quaternion.identity, ANIMATION_DURATION * 0.5f);
            titleScaleTween = title.DOScale(TITLE_EXIT_SCALE, ANIMATION_DURATION * 0.5f);
        }

        private void KillTweens()
        {
            if (camMoveTween != null)
            {
                camMoveTween.Kill();
            }

            if (camRotateTween != null)
            {
                camRotateTween.Kill();
            }

            if (titleScaleTween != null)
            {
                titleScaleTween.Kill();
            }
        }
        
        public void ShowHelpDisplay()
        {
            // The guard keeps a repeated call from restarting the show animation.
            if (helpDisplayer.IsVisible) return;
            helpDisplayer.Show(ANIMATION_DURATION);
        }

        public void HideHelpDisplay()
        {
            if (!helpDisplayer.IsVisible) return;
            helpDisplayer.Hide();
        }

        /// <summary>
        /// display scenario buttons above the focused scenarios
        /// </summary>
        public void ShowScenarioButtons()
        {
            // Only sets the flag; buttons appear on the next Update pass.
            _showScenarioButtons = true;
        }

        public void HideScenarioButtons()
        {
            _showScenarioButtons = false;

            // Loops over a copy because DeleteScenarioButton removes from scenarioButtons, and
            // changing a list inside foreach over it throws.
            foreach (var scenarioButton in new List<ScenarioButton>(scenarioButtons))
            {
                if (scenarioButton != selectedButton)
                {
                    DeleteScenarioButton(scenarioButton);
                }
            }
        }

        /// <summary>
        /// Each frame, each island in focus gets a button, created if it has none and parented left
        /// or right by the sign of its x. An island leaving focus loses its button. The list is
        /// then sorted and each side is laid out.
        /// </summary>
        public void Update()
        {
            if (_earth == null || !_showScenarioButtons)
            {
                return;
            }

            foreach (var island in _earth.Islands)
            {
                var button = scenarioButtons.Find(x => x.Island == island);
                if (IsInFocusArea(island.transform.position))
                {
                    if (button == null)
                    {
                        button = Instantiate(scenarioButtonPrefab, transform);
                        
                        button.Setup(this, island);
                        scenarioButtons.Add(button);
                    }

                    // Islands with x below zero go left; x of exactly zero goes right. Reparenting
                    // every frame lets a button switch sides as its island crosses the center.
                    var parent = island.transform.position.x < 0 ? leftScenarioButtonParent : rightScenarioButtonParent;
                    button.transform.SetParent(parent);
                }
                else if (button != null)
                {
                    DeleteScenarioButton(button);
                }
            }

            // Ascending by island height, so the lowest island ends up at index 0 in
            // SetScenarioButtonsBehaviour.
            scenarioButtons = scenarioButtons.OrderBy(x => x.Island.transform.position.y).ToList();

            SetScenarioButtonsBehaviour(leftScenarioButtonParent);
            SetScenarioButtonsBehaviour(rightScenarioButtonParent);
        }

        public bool IsInFocusArea(Vector3 position)
        {
            // Positions at or beyond z = 0 are never in focus, so islands on the far half of the
            // planet from the camera get no button.
            if (position.z >= 0)
            {
                return false;
            }

            // Squared distance against squared radius; with radius 5, (3, 4, -1) gives 25, not
            // below 25, so it is outside, while (3, 3, -1) gives 18 and is inside.
            return ((Vector2)position).sqrMagnitude < Mathf.Pow(focusAreaRadius, 2);
        }

        private void SetScenarioButtonsBehaviour(RectTransform parent)
        {
            // Where keeps the height order from Update, so index i matches the island's vertical
            // rank on that side.
            ScenarioButton[] myButtons = scenarioButtons.Where(x => x.transform.parent == parent).ToArray();
            var buttonCount = myButtons.Length;
            // -1 for the left column, 1 for the right.
            var side = parent == leftScenarioButtonParent ? -1 : 1;

            for (var i = 0; i < buttonCount; i++)
            {
                myButtons[i].SetBehaviour(parent, i, buttonCount, side);
            }
        }

        public void DeleteScenarioButton(ScenarioButton deleteButton)
        {
            // The island is unfocused before its button is deleted, and the list entry is removed
            // last.
            deleteButton.Island.Unfocus();
            deleteButton.Delete();
            scenarioButtons.Remove(deleteButton);
        }
        
        public void ScenarioSelected(ScenarioButton scenarioButton)
        {
            selectedButton = scenarioButton;
            // Stops all Earth coroutines so none keeps turning the planet away from the island
            // being zoomed to.
            _earth.StopAllCoroutines();
            SelectAnimation();
        }

        public void SelectAnimation()
        {
            ZoomToIsland(selectedButton.Island);

            _earth.DragAllowed = false;

            // Removes every button but the selected one, since HideScenarioButtons skips
            // selectedButton.
            HideScenarioButtons();
            taskDisplayer.Setup(selectedButton.Island.Scenario);
            saveFileDisplayer.Setup(selectedButton.Island.Scenario);

            taskDisplayer.Show(ANIMATION_DURATION);
            saveFileDisplayer.Show(ANIMATION_DURATION);
        }
        
        private void ScenarioUnselected()
        {
            // Needs a selected button; both callers check for one first.
            selectedButton.Unselected();
            selectedButton = null;
            UnselectAnimation();
        }
        
        private void UnselectAnimation()
        {
            ZoomToPlanet();

            helpDisplayer.Hide();
            exitDisplayer.Hide();
            taskDisplayer.Hide();
            saveFileDisplayer.Hide();

            _earth.DragAllowed = true;
            // Drag is back on, and auto rotation resumes only once the player is idle.
            _earth.StartAutoRotatingWhenIdle();
            
            ShowScenarioButtons();
        }
    }
}
