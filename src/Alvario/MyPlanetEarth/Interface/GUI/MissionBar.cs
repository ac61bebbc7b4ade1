/*
 * Shows one mission as a sliding HUD bar with an icon, a description, a progress slider and
 * optional trend arrows. The owner assigns Mission and calls Setup, which builds the text, loads
 * the icon, positions the goal marker and subscribes to MissionManager value changes. Start wires
 * the icon and mission buttons and plays the entry slide. From then on, ChangeSlider follows
 * progress, and clicking the icon toggles the bar in and out. DestroyAndSlide unsubscribes, plays
 * the finish animation, slides the bar away and destroys it. Horizontal moves are relative to the
 * current anchored position, so each slide offsets the position of the previous one.
 */
using System.Collections;
using System.Linq;
using DG.Tweening;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interactables.Buildings.SocialBuildings;
using Alvario.MyPlanetEarth.Interface.Popups.Helper;
using Alvario.MyPlanetEarth.Manager;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.GUI
{
    public class MissionBar : MonoBehaviour
    {
        [Header("Options")]
        [SerializeField] private Color completedMissionColor = Color.green;
        /// <summary>
        /// Fractions of the panel width moved by a manual toggle and by the entry slide.
        /// </summary>
        [SerializeField] private float slidePercentageOfWidth = 0.65f;
        [SerializeField] private float startingSlidePercentageOfWidth = 0.3f;
        [SerializeField] private float slidingTime = 1f;
        [Header("Prefabs")]
        [SerializeField] private Image icon = null;
        [SerializeField] private TextMeshProUGUI textField = null;
        [SerializeField] private Slider slider = null;
        [SerializeField] private Button missionButton = null;
        [SerializeField] private HorizontalLayoutGroup arrowDisplayer;
        [SerializeField] private Image goalBar;
        [SerializeField] private Image fillArea;
        /// <summary>
        /// Must be assigned through the Mission property before Setup runs.
        /// </summary>
        private Mission mission;
        /// <summary>
        /// True while the bar is pushed out by the manual toggle.
        /// </summary>
        private bool slide;
        private RectTransform rectTransform;
        private Button iconButton;
        private Animator controller;
        /// <summary>
        /// Accumulates progress changes between threshold animations.
        /// </summary>
        private float cachedValue;
        /// <summary>
        /// Kept so DestroyAndSlide can remove the exact delegate that Start added.
        /// </summary>
        private System.Action<CharacterMission> characterMissionCompletedHandler;


        public Mission Mission
        {
            get => mission;
            set => mission = value;
        }

        private void Start()
        {
            // The first child is the part that moves; the root stays in place.
            rectTransform = transform.GetChild(0).GetComponent<RectTransform>();
            iconButton = icon.gameObject.GetComponent<Button>();
            iconButton.onClick.AddListener(Slide);

            missionButton.onClick.AddListener(OpenMission);

            StartCoroutine(OnStartSlide());

            if (mission is CharacterMission)
            {
                characterMissionCompletedHandler =
                    (completedMission) => ChangeIconColorIfCompleted(completedMission, completedMissionColor);
                MissionManager.Instance.OnCharacterMissionCompleted += characterMissionCompletedHandler;
            }
        }

        private void OnDestroy()
        {
            MissionManager.Instance.OnValueChanged -= ChangeSlider;
        }

        /// <summary>
        /// Waiting to the end of the frame lets layout finish so rect.width is meaningful. The bar
        /// then moves left by 30% of its width, and the icon is blocked for 0.5 s.
        /// </summary>
        private IEnumerator OnStartSlide()
        {
            yield return new WaitForEndOfFrame();
            Vector2 newAnchorPos = new Vector2(-rectTransform.rect.width * startingSlidePercentageOfWidth, 0) + rectTransform.anchoredPosition;
            rectTransform.DOAnchorPos(newAnchorPos, slidingTime);
            StartCoroutine(DeactivateButton(0.5f));
        }

        /// <summary>
        /// Unhooks input and events first so no progress update or click reaches a bar that is
        /// finishing. Uses controller, so Setup must have run.
        /// </summary>
        public IEnumerator DestroyAndSlide(System.Action callback = null)
        {
            iconButton.onClick.RemoveAllListeners();
            MissionManager.Instance.OnValueChanged -= ChangeSlider;
            if (mission is CharacterMission && characterMissionCompletedHandler != null)
                MissionManager.Instance.OnCharacterMissionCompleted -= characterMissionCompletedHandler;
            iconButton.interactable = false;
            Tween tween = null;
            controller.Play("MissionFinished");
            // Waits for the length of the animator's current state after Play.
            yield return new WaitForSeconds(controller.GetCurrentAnimatorStateInfo(0).length);
            // Net offsets: the entry slide moved -0.3w; if the bar is not toggled, +0.3w returns
            // it to its start. If it is toggled, it sits at -0.95w, and +w ends it at +0.05w.
            if (!slide)
            {
                Vector2 newAnchorPos = new Vector2(rectTransform.rect.width * startingSlidePercentageOfWidth, 0) + rectTransform.anchoredPosition;
                tween = rectTransform.DOAnchorPos(newAnchorPos, slidingTime);
            }
            else
            {
                Vector2 newAnchorPos = new Vector2(rectTransform.rect.width, 0) + rectTransform.anchoredPosition;
                tween = rectTransform.DOAnchorPos(newAnchorPos, slidingTime);
            }

            // Destroy takes effect at the end of the frame, so the callback runs while the object
            // still exists.
            yield return new WaitUntil(() => !tween.active);
            Destroy(gameObject);
            callback?.Invoke();
        }

        /// <summary>
        /// Each branch moves 65% of the width in opposite directions, so two toggles cancel out.
        /// The icon is disabled for the tween's duration so a second toggle cannot start mid-move.
        /// </summary>
        public void Slide()
        {
            if (!slide)
            {
                Vector2 newAnchorPos = new Vector2(-rectTransform.rect.width * slidePercentageOfWidth, 0) + rectTransform.anchoredPosition;
                slide = true;
                rectTransform.DOAnchorPos(newAnchorPos, slidingTime);
                StartCoroutine(DeactivateButton(slidingTime));
            }
            else
            {
                Vector2 newAnchorPos = new Vector2(rectTransform.rect.width * slidePercentageOfWidth, 0) + rectTransform.anchoredPosition;
                slide = false;
                rectTransform.DOAnchorPos(newAnchorPos, slidingTime);
                StartCoroutine(DeactivateButton(slidingTime));
            }
        }

        private IEnumerator DeactivateButton(float seconds)
        {
            iconButton.interactable = false;
            yield return new WaitForSeconds(seconds);
            iconButton.interactable = true;
        }

        /// <summary>
        /// controller is assigned first because the ChangeSlider call below plays animations on it.
        /// </summary>
        public void Setup()
        {
            controller = GetComponent<Animator>();
            if (mission.TargetName.Count > 0)
            {
                if (mission is VictoryMission)
                {
                    textField.text = mission.Description;
                }
                else if (mission.Type == MissionType.Increase || mission.Type == MissionType.Reduce)
                {
                    textField.text = TranslationManager.Instance.GetTranslation("mission_" + mission.Type.ToString()) + " " +
                                     TranslationManager.Instance.GetTranslation(mission.TargetName[0]) + " um " +
                                     mission.Value.ToString("0.##") + ".";
                }
                else if (mission.Type == MissionType.Produce || mission.Type == MissionType.Build || mission.Type == MissionType.Destroy)
                {
                    textField.text = TranslationManager.Instance.GetTranslation("mission_" + mission.Type.ToString()) + " " +
                                     mission.Value.ToString("0.##") + " Mal " + TranslationManager.Instance.GetTranslation(mission.TargetName[0]) + ".";
                }
                else
                {
                    textField.text = TranslationManager.Instance.GetTranslation("mission_" + mission.Type.ToString()) + " " +
                                     mission.Value.ToString("0.##") + " " + TranslationManager.Instance.GetTranslation(mission.TargetName[0]) + ".";
                }
            }

            if (mission is CharacterMission)
            {
                CharacterMissionLoadIcon((CharacterMission)mission);
            }
            else if (mission is VictoryMission)
            {
                VictoryMissionLoadIcon((VictoryMission)mission);
            }

            // Only targets whose first name contains "impact" keep the arrows and goal marker.
            if (!mission.TargetName[0].ToLower().Contains("impact"))
            {
                arrowDisplayer.gameObject.SetActive(false);
                goalBar.gameObject.SetActive(false);
            }
            else
            {
                // The marker shifts by the mission value read as a percentage of the fill width,
                // for example a width of 200 and a value of 40 move it 80 px right.
                goalBar.GetComponent<RectTransform>().anchoredPosition += new Vector2(fillArea.GetPixelAdjustedRect().width * (mission.Value / 100), 0);
            }

            ChangeSlider(mission, 0, mission.CurrentValue);
            // Removing before adding keeps one subscription even if Setup runs again.
            MissionManager.Instance.OnValueChanged -= ChangeSlider;
            MissionManager.Instance.OnValueChanged += ChangeSlider;
        }

        /// <summary>
        /// Ignores events for other missions. Impact missions map 0–100 onto the slider; other
        /// missions use current over target, for example 3 of 10 gives 0.3.
        /// </summary>
        private void ChangeSlider(Mission _mission, float oldValue, float newValue)
        {
            if (mission.Equals(_mission))
            {
                if (mission.TargetName[0].ToLower().Contains("impact"))
                    slider.DOValue(newValue / 100, 1);
                else
                    slider.DOValue(newValue / _mission.Value, 1);

                // A changed non-impact mission only plays the progress animation and returns.
                // Threshold and arrow handling run for impact missions and for unchanged values.
                if (!_mission.TargetName[0].ToLower().Contains("impact") && oldValue != newValue)
                {
                    controller.Play("MissionProgressAnimation");
                    return;
                }
                SetThresholdEffect(oldValue, newValue);
                SetArrow(oldValue, newValue);
            }
        }

        private void CharacterMissionLoadIcon(CharacterMission mission)
        {
            CharacterMission.LoadIcon(mission, icon);
        }

        private void VictoryMissionLoadIcon(VictoryMission mission)
        {
            VictoryMission.LoadIcon(mission, icon);
        }

        /// <summary>
        /// Compares by reference, so only the bar holding that exact mission object turns its icon
        /// to completedMissionColor.
        /// </summary>
        private void ChangeIconColorIfCompleted(Mission completedMission, Color color)
        {
            if (completedMission == mission)
                icon.color = color;
        }

        /// <summary>
        /// The animation fires once accumulated change exceeds 5% of the mission value, for example
        /// more than 2 for a value of 40. Decreases subtract from the accumulator.
        /// </summary>
        private void SetThresholdEffect(float oldValue, float newValue)
        {
            cachedValue += newValue - oldValue;
            if ((cachedValue / mission.Value) > 0.05f)
            {
                cachedValue = 0;
                controller.Play("MissionProgressAnimation");
            }
        }

        /// <summary>
        /// Acts only if this mission is still active and a CultureCentrum exists. It stores the
        /// mission as selected before showing that building's UI. If no CultureCentrum is found,
        /// the click does nothing.
        /// </summary>
        private void OpenMission()
        {
            foreach (var activeMission in MissionManager.Instance.ActiveMissions)
            {
                if(mission == activeMission)
                {
                    var building = BuildingManager.Instance.GetBuildings().Where(x => x is CultureCentrum).FirstOrDefault();
                    
                    if (building != null)
                    {
                        MissionManager.Instance.SelectedMission = mission;
                        building.ShowUI();
                    }
                    

                }
            }
        }

        /// <summary>
        /// All arrows are hidden first. Then floor(clamp(|change| / 0.1, 1, 3)) arrows are shown: a
        /// change of 0.25 shows 2, 0.05 shows 1 and 1.0 shows 3. This needs at least three child
        /// arrows.
        /// </summary>
        private void SetArrow(float oldValue, float newValue)
        {
            foreach (Transform child in arrowDisplayer.transform) child.gameObject.SetActive(false);

            if (newValue < oldValue)
            {
                arrowDisplayer.gameObject.SetActive(true);
                // A decrease flips the group 180° so the same arrows point down, and colours them
                // with the negative colour.
                arrowDisplayer.transform.eulerAngles = new Vector3(0, 0, 180);

                for (int i = 0; i < Mathf.FloorToInt(Mathf.Clamp((newValue - oldValue) / -0.1f, 1, 3)); i++)
                {
                    arrowDisplayer.transform.GetChild(i).gameObject.SetActive(true);
                    arrowDisplayer.transform.GetChild(i).GetComponent<Image>().color = Colors.GetNegativeColor(1f);
                }
            }
            else if (newValue == oldValue)
            {
                arrowDisplayer.gameObject.SetActive(false);
            }
            else
            {
                arrowDisplayer.gameObject.SetActive(true);
                arrowDisplayer.transform.eulerAngles = Vector3.zero;

                for (int i = 0; i < Mathf.FloorToInt(Mathf.Clamp((newValue - oldValue) / 0.1f, 1, 3)); i++)
                {
                    arrowDisplayer.transform.GetChild(i).gameObject.SetActive(true);
                    arrowDisplayer.transform.GetChild(i).GetComponent<Image>().color = Colors.GetPositiveColor(1f);
                }
            }
        }
    }
}
