/*
 * Groups config-defined conditions into watchers and shows an influencer panel once every
 * condition in a group is met. On a new game, Start waits until LevelManager reports
 * LoadingFinished, turns config templates into watchers and hands every mission to MissionManager;
 * on a loaded game the watchers come from Load instead. MissionManager reports finished missions
 * through OnInfluencerWatcherTriggered to CheckWatcher, which retires the whole watcher, raises
 * OnInfluencerTriggered and spawns a panel. Save copies the remaining watchers into the savegame,
 * so triggered ones are not restored. A separate coroutine swaps between the large and small panel
 * for tutorial elements.
 */
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Alvario.MyPlanetEarth.Configuration;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interface;
using Alvario.MyPlanetEarth.Interface.GUI;
using Alvario.MyPlanetEarth.Interface.Popups.Helper;
using Alvario.MyPlanetEarth.Savegame;
using Alvario.MyPlanetEarth.Tutorial;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Manager
{
    public class InfluencerManager : MonoBehaviour, ISaveable
    {
        [SerializeField]
        private float influencerButtonActiveDelay;
        public float InfluencerButtonActiveDelay { get => influencerButtonActiveDelay; set => influencerButtonActiveDelay = value; }

        [SerializeField]
        private GameObject influencerObject;

        public GameObject InfluencerObject { get => influencerObject; set => influencerObject = value; }

        [SerializeField]
        private GameObject influencerObjectSmall;

        /// <summary>
        /// Panel used by the tutorial path and replaced on each tutorial spawn; the watcher-driven
        /// SpawnInfluencerUI does not set it.
        /// </summary>
        private InfluencerUI currentInfluencerUIObject;

        private static InfluencerManager instance;
        public static InfluencerManager Instance { get => instance; set => instance = value; }
        private MissionManager missionManager;

        /// <summary>
        /// Watchers whose missions are not all completed yet; CheckWatcher removes an entry when it
        /// fires, and this list is what Save writes out.
        /// </summary>
        private List<InfluencerWatcher> activeInfluencerWatchers = new List<InfluencerWatcher>();

        public List<InfluencerWatcher> ActiveInfluencerWatchers { get => activeInfluencerWatchers; set => activeInfluencerWatchers = value; }
        private InfluencerWatcherSavedata saveData;
        public InfluencerUI CurrentInfluencerUIObject { get => currentInfluencerUIObject; set => currentInfluencerUIObject = value; }

        public System.Action<InfluencerWatcher> OnInfluencerTriggered;

        /// <summary>
        /// Registers Save with SavegameManager.OnSave on the first instance only; any later
        /// instance throws DuplicateSingletonException instead of replacing it.
        /// </summary>
        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
                SavegameManager.Instance.OnSave += Save;
            }
            else
            {
                throw new DuplicateSingletonException();
            }
        }

        private IEnumerator Start()
        {
            missionManager = MissionManager.Instance;

            // LoadingFinished is set at the very end of LevelManager.StartGame, after any savegame
            // data has been loaded, so the code below runs once the scene has fully started.
            yield return new WaitUntil(() => LevelManager.Instance.LoadingFinished);

            // Only a new game builds watchers from config; a loaded game gets them through Load.
            if(LevelManager.Instance.NewGame)
            {
                List<InfluencerTriggersTemplate> influencerTriggersTemplateList = Config.Instance.GetConfigs<InfluencerTriggersTemplate>(28);

                activeInfluencerWatchers = ConvertToWatchables(influencerTriggersTemplateList);

                SetupInfluencerWatchers();
            }

            // Subscribing after the wait means completions reported before it are not seen by
            // CheckWatcher; OnDestroy removes the handler again.
            missionManager.OnInfluencerWatcherTriggered += CheckWatcher;
        }

        private void OnDestroy()
        {
            missionManager.OnInfluencerWatcherTriggered -= CheckWatcher;
        }

        /// <summary>
        /// All missions of all active watchers are first appended to ActiveMissions and
        /// InfluencerMissionList, and only then is SetupMissionWatcher called per mission. It uses
        /// missionManager, so it needs Start to have assigned it.
        /// </summary>
        private void SetupInfluencerWatchers()
        {
            foreach (InfluencerWatcher watchers in activeInfluencerWatchers)
            {
                missionManager.ActiveMissions.AddRange(watchers.influencerMissions);
                missionManager.InfluencerMissionList.AddRange(watchers.influencerMissions);
            }
            foreach (InfluencerWatcher watchers in activeInfluencerWatchers)
            {
                foreach (InfluencerMission missions in watchers.influencerMissions)
                {
                    missionManager.SetupMissionWatcher(missions);
                }
            }
        }

        /// <summary>
        /// Turns each config row into one watcher with up to three missions. Rows with an empty
        /// Name are skipped; when the current scenario Id is not 0 a row is kept only if its
        /// Scenario list contains that Id, while Id 0 keeps every named row. Optional second and
        /// third conditions are added first and the primary mission last, so a row with all three
        /// gives the order mission2, mission3, mission.
        /// </summary>
        private List<InfluencerWatcher> ConvertToWatchables(List<InfluencerTriggersTemplate> templates)
        {
            List<InfluencerWatcher> watchers = new List<InfluencerWatcher>();

            foreach (InfluencerTriggersTemplate i in templates)
            {
                if (!string.IsNullOrEmpty(i.Name))
                {
                    if (GameManager.Instance.CurrentScenario.Id == 0 || (i.Scenario != null && i.Scenario.Contains(GameManager.Instance.CurrentScenario.Id)))
                    {
                        InfluencerWatcher watcher = new InfluencerWatcher();
                        InfluencerMission mission = new InfluencerMission();
                        InfluencerMission mission2 = new InfluencerMission();
                        InfluencerMission mission3 = new InfluencerMission();
                        mission.Title = i.Name;
                        // Enum.Parse ignores case here and throws if WennStat does not name a
                        // MissionType value.
                        mission.Type = (MissionType)System.Enum.Parse(typeof(MissionType), i.WennStat, true);
                        mission.TargetId.Add(GetTargetIdFromTemplate(i.WennID));
                        mission.Value = i.WennAmount;
                        mission.Description = i.Text;
                        mission.InfluencerID = i.Influencer;

                        // A non-empty WennVergleich turns the primary mission into a Comparison
                        // and stores both lower-cased names, e.g. WennID "Trash" and WennVergleich
                        // "Traffic" give TargetName ["trash", "traffic"]; otherwise a single empty
                        // name is stored.
                        if (!string.IsNullOrEmpty(i.WennVergleich))
                        {
                            mission.Type = MissionType.Comparison;
                            mission.TargetName.Add(i.WennID.ToLower());
                            mission.TargetName.Add(i.WennVergleich.ToLower());
                        }
                        else
                        {
                            mission.TargetName.Add("");
                        }
                        if (!string.IsNullOrEmpty(i.WennID2))
                        {
                            mission2.Title = i.Name;
                            mission2.Type = (MissionType)System.Enum.Parse(typeof(MissionType), i.WennStat2, true);
                            mission2.TargetId.Add(GetTargetIdFromTemplate(i.WennID2));
                            mission2.Value = i.WennAmount2;
                            mission2.Description = i.Text;
                            mission2.InfluencerID = i.Influencer;

                            mission2.TargetName.Add("");
                            watcher.influencerMissions.Add(mission2);
                        }

                        if (!string.IsNullOrEmpty(i.WennID3))
                        {
                            mission3.Title = i.Name;
                            mission3.Type = (MissionType)System.Enum.Parse(typeof(MissionType), i.WennStat3, true);
                            mission3.TargetId.Add(GetTargetIdFromTemplate(i.WennID3));
                            mission3.Value = i.WennAmount3;
                            mission3.Description = i.Text;
                            mission3.InfluencerID = i.Influencer;

                            mission3.TargetName.Add("");
                            watcher.influencerMissions.Add(mission3);
                        }

                        watcher.influencerMissions.Add(mission);

                        watchers.Add(watcher);
                    }
                }
            }

            return watchers;
        }

        /// <summary>
        /// Numeric strings are used as they are ("12" gives 12). Otherwise keywords are matched
        /// case-insensitively: "anything" or "" gives -1, "Trash" gives 6, "CurrentEnergyNeeded"
        /// gives 8, and any other text leaves the id at 0. A null string fails TryParse and then
        /// throws at ToLower, so callers must pass a non-null value.
        /// </summary>
        private int GetTargetIdFromTemplate(string targetID)
        {
            int id = 0;

            if (!int.TryParse(targetID, out id))
            {
                if (targetID.ToLower() == "anything" || targetID.ToLower() == "")
                {
                    id = -1;
                }

                if (targetID.ToLower() == "maxpopulation")
                {
                    id = 1;
                }

                if (targetID.ToLower() == "impactecology")
                {
                    id = 2;
                }

                if (targetID.ToLower() == "impactsocial")
                {
                    id = 3;
                }

                if (targetID.ToLower() == "impacteconomy")
                {
                    id = 4;
                }

                if (targetID.ToLower() == "traffic")
                {
                    id = 5;
                }

                if (targetID.ToLower() == "trash")
                {
                    id = 6;
                }

                if (targetID.ToLower() == "populationneed")
                {
                    id = 7;
                }
                else if (targetID.ToLower() == "currentenergyneeded")
                {
                    id = 8;
                }
            }

            return id;
        }

        /// <summary>
        /// Finds the watcher that owns the completed mission by reference; if several watchers held
        /// the same instance, the last one found wins. The watcher fires only when every one of its
        /// missions is Completed, so a three-condition row needs all three reports. Once fired, it
        /// is marked triggered and removed from the active list before the event and the panel, so
        /// it cannot be found again and is not saved.
        /// </summary>
        private void CheckWatcher(InfluencerMission completedMission)
        {
            bool isCompleted = true;
            InfluencerWatcher completedWatcher = null;
            foreach (InfluencerWatcher watchers in activeInfluencerWatchers)
            {
                foreach (InfluencerMission mission in watchers.influencerMissions)
                {
                    if (mission == completedMission)
                    {
                        completedWatcher = watchers;
                    }
                }
            }

            if (completedWatcher != null)
            {
                foreach (InfluencerMission mission in completedWatcher.influencerMissions)
                {
                    if (!mission.Completed)
                    {
                        isCompleted = false;
                    }
                }
                if (isCompleted)
                {
                    completedWatcher.triggered = true;
                    activeInfluencerWatchers.Remove(completedWatcher);

                    OnInfluencerTriggered?.Invoke(completedWatcher);

                    SpawnInfluencerUI(completedWatcher);
                }
            }
        }

        /// <summary>
        /// StartCoroutine runs SlideIn up to its first yield before InfluencerData and Setup are
        /// assigned on the new large panel.
        /// </summary>
        public void SpawnInfluencerUI(InfluencerWatcher watcher)
        {
            InfluencerUI controller = Instantiate(influencerObject, HUD.Instance.InfluencerUIPosition).GetComponent<InfluencerUI>();
            StartCoroutine(controller.SlideIn());
            controller.InfluencerData = watcher;
            controller.Setup();
        }

        /// <summary>
        /// Shows a tutorial element's text in the small or large panel, animating only when the
        /// size changes. If element is not the tutorial's current one, it waits a single frame and
        /// then continues anyway. The small branch reads CurrentInfluencerUIObject.Small, so a
        /// panel must already exist; the large branch also handles having none.
        /// </summary>
        public IEnumerator SpawnInfluencerUI(TutorialElement element, System.Action clickCallback, bool smallInfluencer, string imageSuffix = "")
        {
            if(TutorialManager.Instance.CurrentElement != element)
            {
                yield return null;
            }

            InfluencerUI controller = null;
            TutorialInfluencerIcon tutorialInfluencerIcon = TutorialManager.Instance.CurrentTutorialButtonObject;

            if (smallInfluencer)
            {
                // Large to small: slide the large panel out while the tutorial icon slides in,
                // wait until the slide has finished, then replace it with a small panel; small to
                // small swaps without animation.
                if (!CurrentInfluencerUIObject.Small)
                {
                    StartCoroutine(CurrentInfluencerUIObject.SlideOut());
                    StartCoroutine(tutorialInfluencerIcon.SlideIn());
                    yield return new WaitUntil(() => !CurrentInfluencerUIObject.Sliding);
                    Destroy(CurrentInfluencerUIObject.gameObject);
                    controller = Instantiate(influencerObjectSmall, HUD.Instance.InfluencerUIPosition).GetComponent<InfluencerUI>();
                    StartCoroutine(controller.SlideIn());
                }
                else
                {
                    Destroy(CurrentInfluencerUIObject.gameObject);
                    controller = Instantiate(influencerObjectSmall, HUD.Instance.InfluencerUIPosition).GetComponent<InfluencerUI>();
                }
            }
            else if (CurrentInfluencerUIObject == null || CurrentInfluencerUIObject.Small)
            {
                if(CurrentInfluencerUIObject != null)
                {
                    Destroy(CurrentInfluencerUIObject.gameObject);
                }
                controller = Instantiate(influencerObject, HUD.Instance.InfluencerUIPosition).GetComponent<InfluencerUI>();
                StartCoroutine(controller.SlideIn());
                StartCoroutine(tutorialInfluencerIcon.SlideOut());
            }
            else
            {
                Destroy(CurrentInfluencerUIObject.gameObject);
                controller = Instantiate(influencerObject, HUD.Instance.InfluencerUIPosition).GetComponent<InfluencerUI>();
            }

            // Stored so that the next call can tell which panel size is on screen.
            CurrentInfluencerUIObject = controller;
            controller.Setup(element.TranslationKey, element.InfluencerID, clickCallback, imageSuffix);
        }

        /// <summary>
        /// Destroys the panel but keeps the reference; Unity's == treats a destroyed object as
        /// null, so the tutorial coroutine's null check then sees no panel.
        /// </summary>
        public void DestroyCurrentInfluencerUI()
        {
            Destroy(CurrentInfluencerUIObject.gameObject);
        }

        /// <summary>
        /// The explicit cast throws if savedata is another Savedata type; a null argument is
        /// ignored and keeps the current watchers. Restored watchers go into a new list and are
        /// registered with MissionManager the same way as a new game's.
        /// </summary>
        public void Load(Savedata savedata)
        {
            var data = (InfluencerWatcherSavedata)savedata;

            if (data != null)
            {
                activeInfluencerWatchers = new List<InfluencerWatcher>(data.activeInfluencerWatcher);
                SetupInfluencerWatchers();
            }
        }

        /// <summary>
        /// A new list is stored, so later removals from activeInfluencerWatchers do not change the
        /// snapshot, though the watcher objects themselves are shared.
        /// </summary>
        public void Save(Savegame.Savegame savegame)
        {
            saveData = new InfluencerWatcherSavedata();
            saveData.activeInfluencerWatcher = new List<InfluencerWatcher>(activeInfluencerWatchers);

            savegame.InfluencerWatcherSavedata = saveData;
        }
    }
}
