/*
 * Fills a mission panel for either a character mission or a victory mission, and tracks mission
 * progress through watcher objects. MissionDisplayer clears the panel before each display and
 * rewires the accept and decline buttons so that clicks call the MissionManager singleton. It also
 * clears itself whenever that manager reports a character mission completed or declined.
 * MissionWatcher.CheckMission receives MissionValues payloads, updates the mission's CurrentValue,
 * and compares it with the mission's Value to mark the mission complete. For victory missions it
 * can also reverse that completion. Reward and penalty icons load asynchronously, so a sprite can
 * appear after the panel is shown.
 */
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using JaldaVex;
using Alvario.MyPlanetEarth.Interface.Effects;
using Alvario.MyPlanetEarth.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper
{
    public class MissionDisplayer : MonoBehaviour
    {
        [Header("MissionDisplayer References")]
        [SerializeField]
        private TextMeshProUGUI titleText;
        [SerializeField]
        private Slider slider;
        [SerializeField]
        private Image goalBar;
        [SerializeField]
        private Image fillArea;
        [SerializeField]
        private TextMeshProUGUI sliderText;
        [SerializeField]
        private TextMeshProUGUI descriptionText;
        [SerializeField]
        private TextMeshProUGUI acceptRewardText;
        [SerializeField]
        private TextMeshProUGUI declinePenaltyText;
        [SerializeField]
        private TextMeshProUGUI acceptButtonText;
        [SerializeField]
        private Button acceptButton;
        [SerializeField]
        private Button declineButton;
        [SerializeField]
        private List<Image> acceptRewardIcons = new List<Image>();
        [SerializeField]
        private List<Image> declinePenaltyIcons = new List<Image>();

        private CultureCentrumPopupDeprecated popup;
        private Mission currentMission;

        private MissionManager missionManager;

        /// <summary>
        /// Starting anchored position of the goal bar, recorded in Awake. Each victory display
        /// moves the bar from this baseline, so the offset never builds up over repeated calls.
        /// </summary>
        private Vector2 goalResetPosition;

        #region Properties
        public TextMeshProUGUI TitleText { get => titleText; set => titleText = value; }
        public TextMeshProUGUI DescriptionText { get => descriptionText; set => descriptionText = value; }
        public TextMeshProUGUI AcceptRewardText { get => acceptRewardText; set => acceptRewardText = value; }
        public TextMeshProUGUI DeclinePenaltyText { get => declinePenaltyText; set => declinePenaltyText = value; }
        public Button AcceptButton { get => acceptButton; set => acceptButton = value; }
        public Button DeclineButton { get => declineButton; set => declineButton = value; }
        public List<Image> AcceptRewardIcons { get => acceptRewardIcons; set => acceptRewardIcons = value; }
        public List<Image> DeclinePenaltyIcons { get => declinePenaltyIcons; set => declinePenaltyIcons = value; }
        public TextMeshProUGUI SliderText { get => sliderText; set => sliderText = value; }
        public CultureCentrumPopupDeprecated Popup { get => popup; set => popup = value; }
        #endregion

        /// <summary>
        /// The position is captured before any display moves the bar. This means the panel must not
        /// have moved the bar before Awake runs.
        /// </summary>
        private void Awake()
        {
            goalResetPosition = goalBar.GetComponent<RectTransform>().anchoredPosition;
        }

        /// <summary>
        /// The manager reference cached here is reused in OnDisable, so both handlers are removed
        /// from the same instance they were added to.
        /// </summary>
        private void OnEnable()
        {
            missionManager = MissionManager.Instance;

            // EmptyDisplay takes an optional Mission parameter, which lets it be attached directly
            // as a handler for these mission events.
            missionManager.OnCharacterMissionCompleted += EmptyDisplay;
            missionManager.OnCharacterMissionDeclined += EmptyDisplay;
        }

        private void OnDisable()
        {
            missionManager.OnCharacterMissionCompleted -= EmptyDisplay;
            missionManager.OnCharacterMissionDeclined -= EmptyDisplay;
        }

        /// <summary>
        /// Rebuilds the panel for one character mission. The accept button's behaviour depends on
        /// state: an inactive mission gets accepted, an active and completed one gets completed,
        /// and an active unfinished one only shows a "failedQuestRequirement" fade-out text with
        /// greyed colours. The decline button always declines the mission.
        /// </summary>
        public void DisplayCharacterMission(CharacterMissionView mission)
        {
            // EmptyDisplay sets Popup.SelectedMission to null and hides the buttons. It therefore
            // has to run before the selection is set and the buttons are re-shown below.
            EmptyDisplay();
            currentMission = mission.Mission;
            Popup.SelectedMission = mission.Mission;
            acceptButton.gameObject.SetActive(true);
            declineButton.gameObject.SetActive(true);
            DisplayRewardIcons(mission);

            titleText.text = mission.Title;
            descriptionText.text = mission.Description;
            acceptRewardText.text = mission.Mission.RewardMoney.ToString();
            // Character missions always show a zero decline penalty.
            declinePenaltyText.text = "0";


            // Listeners are removed before new ones are added. Without this, every redisplay would
            // stack more handlers on the same buttons, and one click would run several actions.
            acceptButton.onClick.RemoveAllListeners();
            declineButton.onClick.RemoveAllListeners();

            // The accept button starts in the activated colour. Only the active-but-unfinished
            // branch below switches it to the deactivated colour.
            acceptButton.image.color = Colors.GetActivatedColor();
            acceptButtonText.color = Colors.GetActivatedColor();
            acceptButton.onClick.AddListener(() => SoundManager.Instance.PlayButtonClick());
            declineButton.onClick.AddListener(() => SoundManager.Instance.PlayButtonClick());
            acceptButtonText.text = TranslationManager.Instance.GetTranslation("Accept");
            if (mission.Mission.Active)
            {
                acceptButtonText.text = TranslationManager.Instance.GetTranslation("Decline");
                if (mission.Mission.Completed)
                {
                    acceptButton.onClick.AddListener(() => missionManager.CompleteCharacterMission(mission.Mission));
                    declineButton.onClick.AddListener(() => SoundManager.Instance.PlayNeedsAcceptedSound());
                }
                else
                {
                    acceptButton.onClick.AddListener(() => TextEffects.SpawnFadeOutText(acceptButton.GetComponent<RectTransform>(), "failedQuestRequirement"));
                    acceptButton.image.color = Colors.GetDeactivatedColor();
                    acceptButtonText.color = Colors.GetDeactivatedColor();
                }
            }
            else
            {
                acceptButton.onClick.AddListener(() => missionManager.AcceptCharacterMission(mission.Mission));
                // After accepting, the same view is displayed again. The panel is rebuilt with the
                // listeners for the mission's new state, and the old ones are removed.
                acceptButton.onClick.AddListener(() => DisplayCharacterMission(mission));
            }
            // These decline handlers are added in every branch. In the completed branch, one
            // decline click therefore plays the click, the needs-accepted sound and the
            // needs-declined sound.
            declineButton.onClick.AddListener(() => missionManager.DeclineCharacterMission(mission.Mission));
            declineButton.onClick.AddListener(() => SoundManager.Instance.PlayNeedsDeclinedSound());
        }

        /// <summary>
        /// Shows a victory mission with a progress slider. Listeners are cleared and not added
        /// back, so the accept and decline buttons have no actions here. The goal bar stays visible
        /// only when the first target name contains "impact"; other missions leave early with the
        /// bar hidden.
        /// </summary>
        public void DisplayVictoryMission(VictoryMissionView mission)
        {
            acceptButton.onClick.RemoveAllListeners();
            declineButton.onClick.RemoveAllListeners();
            EmptyDisplay();
            currentMission = mission.Mission;
            slider.gameObject.SetActive(true);
            goalBar.gameObject.SetActive(true);
            // Progress is shown as a ratio of current to goal value. For example, 30 of 120 sets
            // the slider to 0.25. The impact branch below overrides this value.
            slider.value = mission.Mission.CurrentValue / mission.Mission.Value;

            if (string.IsNullOrEmpty(mission.Title))
            {
                TitleText.text = TranslationManager.Instance.GetTranslation("WinCondition");
            }
            else
            {
                TitleText.text = mission.Title;
            }

            if (string.IsNullOrEmpty(mission.Description))
            {
                // When there is no description, the text is built from the mission type, the goal
                // value and the first target name, followed by the current value on its own line.
                DescriptionText.text = mission.Mission.Type.ToString() + " " + mission.Mission.Value.ToString() + " " + mission.Mission.TargetName[0] + "\nCurrent value: " + mission.Mission.CurrentValue.ToString();
            }
            else
            {
                DescriptionText.text = mission.Description;
            }

            // Absolute values are shown with up to two decimals. For example, -12.345 of 50
            // becomes "12.35 / 50".
            sliderText.text = Mathf.Abs(mission.Mission.CurrentValue).ToString("0.##") + " / " + Mathf.Abs(mission.Mission.Value).ToString("0.##");

            if (!mission.Mission.TargetName[0].ToLower().Contains("impact"))
            {
                goalBar.gameObject.SetActive(false);
                return;
            }
            // The bar goes back to the baseline before it is shifted. This keeps the shift from
            // adding up across repeated displays.
            goalBar.GetComponent<RectTransform>().anchoredPosition = goalResetPosition;
            // For impact missions the goal is treated as a percentage of the fill area's width.
            // For example, a 200-pixel fill with Value 40 places the bar 80 pixels right of its
            // baseline.
            goalBar.GetComponent<RectTransform>().anchoredPosition += new Vector2(fillArea.GetPixelAdjustedRect().width * (mission.Mission.Value / 100f), 0f);
            // For impact missions the slider shows CurrentValue as a percentage on a 0 to 1 scale.
            // For example, 25 sets the slider to 0.25.
            slider.value = mission.Mission.CurrentValue / 100f;
        }

        /// <summary>
        /// Resets all texts, buttons, the slider and every icon, and clears the popup's selected
        /// mission. The mission argument is ignored. The displayer's own GameObject is re-activated
        /// at the end, so an emptied panel is still visible.
        /// </summary>
        public void EmptyDisplay(Mission mission = null)
        {
            Popup.SelectedMission = null;
            titleText.text = "";
            descriptionText.text = "";
            acceptRewardText.text = "";
            declinePenaltyText.text = "";
            sliderText.text = "";
            acceptButton.gameObject.SetActive(false);
            declineButton.gameObject.SetActive(false);
            slider.gameObject.SetActive(false);
            acceptRewardIcons.ForEach(x => x.gameObject.SetActive(false));
            declinePenaltyIcons.ForEach(x => x.gameObject.SetActive(false));
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Counts the non-zero rewards and switches on that many icon slots, starting from index 0.
        /// Slots are filled in a fixed order: ecology, then social, then economy. Each flag is
        /// cleared once it is used. For example, ecology 0, social 5 and economy -2 give two slots:
        /// social plus/minus in slot 0 and economy minus/plus in slot 1. Both icon lists need at
        /// least as many entries as there are non-zero rewards.
        /// </summary>
        private void DisplayRewardIcons(CharacterMissionView mission)
        {
            int enableIconsIndex = 0;
            bool isEconomy = false;
            bool isEcology = false;
            bool isSocial = false;

            if (mission.Mission.EconomyReward != 0f)
            {
                enableIconsIndex++;
                isEconomy = true;
            }
            if (mission.Mission.EcologyReward != 0f)
            {
                enableIconsIndex++;
                isEcology = true;
            }
            if (mission.Mission.SocialReward != 0f)
            {
                enableIconsIndex++;
                isSocial = true;
            }

            acceptRewardIcons.ForEach(x => x.gameObject.SetActive(false));
            declinePenaltyIcons.ForEach(x => x.gameObject.SetActive(false));
            for (int i = 0; i < enableIconsIndex; i++)
            {
                acceptRewardIcons[i].gameObject.SetActive(true);
                declinePenaltyIcons[i].gameObject.SetActive(true);

                if (isEcology)
                {
                    LoadIconSpriteVersion(mission.Mission.EcologyReward, acceptRewardIcons[i], declinePenaltyIcons[i], "Icn_Eco_");
                    isEcology = false;
                }
                else if (isSocial)
                {
                    LoadIconSpriteVersion(mission.Mission.SocialReward, acceptRewardIcons[i], declinePenaltyIcons[i], "Icn_Social_");
                    isSocial = false;
                }
                else if (isEconomy)
                {
                    LoadIconSpriteVersion(mission.Mission.EconomyReward, acceptRewardIcons[i], declinePenaltyIcons[i], "Icn_Fin_");
                    isEconomy = false;
                }
            }
        }

        /// <summary>
        /// The accept icon shows the reward's sign and the decline icon shows the opposite sign. A
        /// reward of exactly zero loads nothing.
        /// </summary>
        private void LoadIconSpriteVersion(float reward, Image acceptImage, Image declineImage, string icon)
        {
            if (reward < 0)
            {
                LoadIconSprite(acceptImage, icon, "minus");
                LoadIconSprite(declineImage, icon, "plus");
            }
            else if (reward > 0)
            {
                LoadIconSprite(acceptImage, icon, "plus");
                LoadIconSprite(declineImage, icon, "minus");
            }
        }

        private void LoadIconSprite(Image image, string icon, string iconVersion)
        {
            // The path is built from the prefix and the version, for example
            // "FX/Icn_Eco_plus.png". The sprite is assigned only when loading finishes with an
            // asset. If no asset is returned, the image keeps whatever sprite it had before.
            ResourceManager.Instance.LoadRessource<Sprite>($"FX/{icon}{iconVersion}.png").OnDone += (x) =>
            {
                if (x.Asset != null)
                {
                    image.sprite = x.Asset;
                }
            };
        }
    }

    /// <summary>
    /// Event payload passed to MissionWatcher.CheckMission. It holds the id matched against the
    /// mission target, the amount reported, and maxValue, which is the denominator for percentage
    /// missions.
    /// </summary>
    public class MissionValues
    {
        public int id;
        public float amountChanged;
        public float maxValue;

        /// <summary>
        /// Without a maxValue this stays 0, so the payload suits only non-percentage missions.
        /// </summary>
        public MissionValues(int id, float amountChanged)
        {
            this.id = id;
            this.amountChanged = amountChanged;
            maxValue = 0;
        }

        public MissionValues(int id, float amountChanged, float maxValue)
        {
            this.id = id;
            this.amountChanged = amountChanged;
            this.maxValue = maxValue;
        }
    }

    /// <summary>
    /// Links one mission to a delegate of MissionValues. By default it checks with Greater and adds
    /// each reported amount to the mission's current value.
    /// </summary>
    public class MissionWatcher
    {
        public Mission mission;
        public MissionValues values;
        public UnityEngine.Events.UnityAction<MissionValues> del;
        public MissionCheckTypes checkType;
        /// <summary>
        /// When true, each amount is added to CurrentValue. When false, the amount replaces
        /// CurrentValue as an absolute reading.
        /// </summary>
        public bool addEventAmountToCurrentValue;

        public MissionWatcher(Mission mission, UnityEngine.Events.UnityAction<MissionValues> del)
        {
            this.mission = mission;
            this.del = del;
            checkType = MissionCheckTypes.Greater;
            addEventAmountToCurrentValue = true;
        }

        public MissionWatcher(Mission mission, UnityEngine.Events.UnityAction<MissionValues> del, MissionCheckTypes checkType)
        {
            this.mission = mission;
            this.del = del;
            this.checkType = checkType;
            addEventAmountToCurrentValue = true;
        }

        /// <summary>
        /// Handles one reported value. It runs only while the mission is in the manager's
        /// ActiveMissions, and only when the id equals the first TargetId or the first TargetName
        /// is "Anything". TriggerValueChanged always receives the old value before CurrentValue is
        /// changed.
        /// </summary>
        public void CheckMission(MissionValues values)
        {
            MissionManager missionManager = MissionManager.Instance;

            if (missionManager.ActiveMissions.Contains(mission))
            {
                if (values.id == mission.TargetId[0] || mission.TargetName[0] == "Anything")
                {
                    if (mission.Type != MissionType.Percentage)
                    {
                        if (addEventAmountToCurrentValue)
                        {
                            missionManager.TriggerValueChanged(mission, mission.CurrentValue, mission.CurrentValue + values.amountChanged);
                            mission.CurrentValue += values.amountChanged;
                        }
                        else
                        {
                            missionManager.TriggerValueChanged(mission, mission.CurrentValue, values.amountChanged);
                            mission.CurrentValue = values.amountChanged;
                        }
                    }
                    else
                    {
                        if (addEventAmountToCurrentValue)
                        {
                            // The new total is converted to a percentage of maxValue, and that
                            // percentage is then added to CurrentValue.
                            var calculatedValue = (((mission.CurrentValue + values.amountChanged) / values.maxValue) * 100f);
                            missionManager.TriggerValueChanged(mission, mission.CurrentValue, calculatedValue);
                            mission.CurrentValue += calculatedValue;
                        }
                        else
                        {
                            // The absolute reading becomes a percentage. For example, 30 with
                            // maxValue 120 sets CurrentValue to 25.
                            var calculatedValue = ((values.amountChanged / values.maxValue) * 100f);
                            missionManager.TriggerValueChanged(mission, mission.CurrentValue, calculatedValue);
                            mission.CurrentValue = calculatedValue;
                        }
                    }

                    // Greater completes at or above the goal, Equal only on exact float equality,
                    // and Lower only strictly below it. Whenever the check fails, a victory
                    // mission already marked completed is reverted and the un-complete event
                    // fires, so a win condition can be lost again.
                    if (checkType == MissionCheckTypes.Greater)
                    {
                        if (mission.CurrentValue >= mission.Value)
                        {
                            SetupMissionComplete(mission);
                        }
                        else
                        {
                            if (mission.Completed && mission is VictoryMission)
                            {
                                mission.Completed = false;
                                missionManager.TriggerVictoryMissionUnComplete(mission);
                            }
                        }
                    }
                    else if (checkType == MissionCheckTypes.Equal)
                    {
                        if (mission.CurrentValue == mission.Value)
                        {
                            SetupMissionComplete(mission);
                        }
                        else
                        {
                            if (mission.Completed && mission is VictoryMission)
                            {
                                mission.Completed = false;
                                missionManager.TriggerVictoryMissionUnComplete(mission);
                            }
                        }
                    }
                    else if (checkType == MissionCheckTypes.Lower)
                    {
                        if (mission.CurrentValue < mission.Value)
                        {
                            SetupMissionComplete(mission);
                        }
                        else
                        {
                            if (mission.Completed && mission is VictoryMission)
                            {
                                mission.Completed = false;
                                missionManager.TriggerVictoryMissionUnComplete(mission);
                            }
                        }
                    }
                }
            }
            else
            {
                // A mission no longer in the active list removes this handler from the watcher's
                // del field.
                del -= CheckMission;
            }
        }

        /// <summary>
        /// An influencer mission is marked complete and its watcher event fires first, then it
        /// passes through the final branch too. A victory mission completing for the first time
        /// keeps the handler in del, so later values can still revert it. Every other case,
        /// including an already-completed victory mission, removes CheckMission from del.
        /// </summary>
        private void SetupMissionComplete(Mission mission)
        {
            MissionManager missionManager = MissionManager.Instance;

            if (mission is InfluencerMission)
            {
                mission.Completed = true;
                missionManager.TriggerInfluencerWatcher(mission);
            }

            if (mission is VictoryMission && mission.Completed == false)
            {
                mission.Completed = true;
                missionManager.TriggerVictorMission(mission);
            }
            else
            {
                mission.Completed = true;
                del -= CheckMission;
            }
        }
    }
}
