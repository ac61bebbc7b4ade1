/*
 * Runs the level's missions. In endless scenarios a coroutine keeps creating random character
 * missions from the config templates, up to a cap. Other scenarios build victory missions from the
 * scenario's win-condition rows and resolve their target names to config ids. Accepted character
 * missions and all victory missions go through SetupMissionWatcher, which picks the game event
 * that matches the mission type and subscribes a MissionWatcher to it, and the Trigger methods
 * re-raise missions as this manager's typed events. Save copies the mission lists into the
 * savegame, and Load either attaches watchers at once for a new game or first waits for loading to
 * finish and merges saved progress in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using UnityEngine;
using UnityEngine.Events;

using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Configuration;
using Alvario.MyPlanetEarth.SoundEnums;
using Alvario.MyPlanetEarth.Savegame;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interface.Popups.Helper;
using Alvario.MyPlanetEarth.IngameLevelEditor;

namespace Alvario.MyPlanetEarth.Manager
{
    /// <summary>
    /// Scene singleton that takes part in saving through ISaveable. Its Save handler is registered
    /// in Awake, and the other managers are only cached in Start.
    /// </summary>
    public class MissionManager : MonoBehaviour, ISaveable
    {
        [Header("Options")]
        [SerializeField] private float questSpawnInterval = 5.0f;
        /// <summary>
        /// Cap on missionList. Both creation methods return without creating anything when the list
        /// already holds this many missions, accepted or not.
        /// </summary>
        [SerializeField] private int maximumQuests = 4;

        [Header("Character Missions")]
        [SerializeField] private List<CharacterMission> missionList = new List<CharacterMission>();
        /// <summary>
        /// Missions that have had watchers attached: accepted character missions and, after Load,
        /// all victory missions.
        /// </summary>
        [SerializeField] private List<Mission> activeMissions = new List<Mission>();

        [Header("Victory Missions")]
        [SerializeField] private List<VictoryMission> victoryMissionList = new List<VictoryMission>();
        [SerializeField] private List<InfluencerMission> influencerMissionList = new List<InfluencerMission>();
        private List<UnityAction> missionDelegates = new List<UnityAction>();
        private Mission selectedMission;

        /// <summary>
        /// Raised by TriggerValueChanged with the mission, its current value and the amount it
        /// changed by.
        /// </summary>
        public event Action<Mission, float, float> OnValueChanged;
        #region CharacterMissionEvents
        public event Action<CharacterMission> OnCharacterMissionCreated;
        public event Action<CharacterMission> OnCharacterMissionAccepted;
        public event Action<CharacterMission> OnCharacterMissionCompleted;
        public event Action<CharacterMission> OnCharacterMissionDeclined;
        #endregion
        #region VictoryMissionEvents
        public event Action<VictoryMission> OnVictoryMissionCompleted;
        public event Action<VictoryMission> OnVictoryMissionUnCompleted;
        #endregion
        #region InfluencerMissionEvents
        public event Action<InfluencerMission> OnInfluencerWatcherTriggered;
        #endregion

        private GameManager gameManager;
        private SavegameManager saveManager;
        /// <summary>
        /// Replaced on every Save, so each savegame receives its own MissionSavedata object.
        /// </summary>
        private MissionSavedata saveData;

        private static MissionManager instance;

        public static MissionManager Instance { get { return instance; } }
        public List<CharacterMission> MissionList { get => missionList; set => missionList = value; }
        public Mission SelectedMission { get => selectedMission; set => selectedMission = value; }
        public List<VictoryMission> VictoryMissionList { get => victoryMissionList; set => victoryMissionList = value; }
        public List<Mission> ActiveMissions { get => activeMissions; set => activeMissions = value; }
        public List<InfluencerMission> InfluencerMissionList { get => influencerMissionList; set => influencerMissionList = value; }
        public List<UnityAction> MissionDelegates { get => missionDelegates; set => missionDelegates = value; }
        public float QuestSpawnInterval
        {
            get => questSpawnInterval;
            // A negative interval is stored as 0, which QuestSpawn treats as paused.
            set => questSpawnInterval = Mathf.Max(value, 0.0f);
        }

        private void Awake()
        {
            // A second MissionManager throws instead of replacing the first. Instance and the Save
            // subscription therefore always belong to the first one that awakes.
            if (instance == null)
            {
                instance = this;
                // Save is subscribed here, before Start caches saveManager. The accept, complete
                // and decline methods later remove and re-add it on the same event.
                SavegameManager.Instance.OnSave += Save;
            }
            else
                throw new DuplicateSingletonException();
        }

        private void Start()
        {
            // Cached here rather than in Awake, so any method that uses gameManager or saveManager
            // needs Start to have run first.
            this.gameManager = GameManager.Instance;
            this.saveManager = SavegameManager.Instance;

            // Inside the level editor, neither quest spawning nor victory missions are set up.
            if (IngameLevelEditorManager.Instance != null && IngameLevelEditorManager.Instance.InEditor)
            {
                return;
            }

            // A scenario template with Id 6 also gets neither quest spawning nor victory missions.
            if (LevelManager.Instance.ScenariosTemplate.Id == 6)
            {
                return;
            }

            // Endless scenarios only spawn character missions. All others only build victory
            // missions from config, and those get their watchers later, in Load.
            if (LevelManager.Instance.ScenariosTemplate.Endless)
            {
                StartCoroutine(QuestSpawn());
            }
            else
            {
                LoadVictoryMissionFromConfig();

                foreach (VictoryMission mission in victoryMissionList)
                {
                    ConvertVictoryMissionToWatchable(mission);
                }
            }
        }

        /// <summary>
        /// Turns each win-condition row of the current scenario into a VictoryMission. Targets,
        /// value and priority are copied as config strings, Action is parsed into a MissionType,
        /// and the title and description are translated.
        /// </summary>
        private void LoadVictoryMissionFromConfig()
        {
            // Runs from Start after gameManager is cached; the rows are those of
            // gameManager.CurrentScenario.
            List<ScenarioWinStatsTemplate> winConditionData = ScenarioWinStatsTemplate.GetConfigs(gameManager.CurrentScenario);

            foreach (ScenarioWinStatsTemplate scenarioWinStatTemplate in winConditionData)
            {
                VictoryMission victoryMission = new VictoryMission();

                victoryMission.template = scenarioWinStatTemplate;

                // A row without targets gets the single target Anything, which
                // ConvertVictoryMissionToWatchable maps to id -1.
                if (scenarioWinStatTemplate.Target != null)
                {
                    foreach (string targetString in scenarioWinStatTemplate.Target)
                    {
                        victoryMission.configTarget.Add(targetString);
                    }
                }
                else
                {
                    victoryMission.configTarget.Add("Anything");
                }

                victoryMission.configValue = scenarioWinStatTemplate.Value;
                victoryMission.configPriority = scenarioWinStatTemplate.Priority;

                // Enum.Parse without the ignoreCase flag throws unless Action is exactly the name
                // of a MissionType member.
                victoryMission.Type = (MissionType)System.Enum.Parse(typeof(MissionType), scenarioWinStatTemplate.Action);

                if (string.IsNullOrEmpty(scenarioWinStatTemplate.MissionTitle))
                {
                    victoryMission.Title = "";
                }
                else
                {
                    victoryMission.Title = TranslationManager.Instance.GetTranslation(scenarioWinStatTemplate.MissionTitle);
                }

                if (string.IsNullOrEmpty(scenarioWinStatTemplate.MissionDescription))
                {
                    victoryMission.Description = "";
                }
                else
                {
                    // The translated description is used as a format string, with {0} replaced by
                    // the raw config Value string. For example, a Value of 50 turns "Reach {0}"
                    // into "Reach 50".
                    victoryMission.Description = string.Format(TranslationManager.Instance.GetTranslation(scenarioWinStatTemplate.MissionDescription), scenarioWinStatTemplate.Value);
                }

                victoryMissionList.Add(victoryMission);
            }

            // OrderBy is stable, so rows with equal Priority keep their config order. The list is
            // replaced rather than sorted in place, and any entries it held beforehand are sorted
            // along with the new ones.
            victoryMissionList = victoryMissionList.OrderBy(x => x.template.Priority).ToList();
        }

        /// <summary>
        /// Resolves each config target name by looking it up by Name in four tables (general,
        /// technologies, buildings, items). Every table that holds the name adds its Id and Name,
        /// so a name found in two tables adds two entries and a name found in none adds nothing.
        /// </summary>
        public void ConvertVictoryMissionToWatchable(VictoryMission mission)
        {
            for (int i = 0; i < mission.configTarget.Count; i++)
            {
                MissionGeneralTemplate generalTemplate = Config.Instance.GetConfigs<MissionGeneralTemplate>(Config.ConfigID.MissionGeneralTemplate).Where(x => x.Name == mission.configTarget[i]).FirstOrDefault();

                if (generalTemplate != null)
                {
                    mission.TargetId.Add(generalTemplate.Id);
                    mission.TargetName.Add(generalTemplate.Name);
                    // configValue is parsed with the invariant culture, so "2.5" means 2.5 on any
                    // system locale. The same string is parsed again for each match, so Value
                    // always ends up the same.
                    mission.Value = float.Parse(mission.configValue, CultureInfo.InvariantCulture.NumberFormat);
                }

                TechnologiesTemplate techTemplate = Config.Instance.GetConfigs<TechnologiesTemplate>(Config.ConfigID.TechnologiesTemplate).Where(x => x.Name == mission.configTarget[i]).FirstOrDefault();

                if (techTemplate != null)
                {
                    mission.TargetId.Add(techTemplate.Id);
                    mission.TargetName.Add(techTemplate.Name);
                    mission.Value = float.Parse(mission.configValue, CultureInfo.InvariantCulture.NumberFormat);
                }

                MissionBuildingsTemplate buildingTemplate = Config.Instance.GetConfigs<MissionBuildingsTemplate>(Config.ConfigID.MissionBuildingsTemplate).Where(x => x.Name == mission.configTarget[i]).FirstOrDefault();

                if (buildingTemplate != null)
                {
                    mission.TargetId.Add(buildingTemplate.Id);
                    mission.TargetName.Add(buildingTemplate.Name);
                    mission.Value = float.Parse(mission.configValue, CultureInfo.InvariantCulture.NumberFormat);
                }

                MissionItemsTemplate itemTemplate = Config.Instance.GetConfigs<MissionItemsTemplate>(Config.ConfigID.MissionItemsTemplate).Where(x => x.Name == mission.configTarget[i]).FirstOrDefault();

                if (itemTemplate != null)
                {
                    mission.TargetId.Add(itemTemplate.Id);
                    mission.TargetName.Add(itemTemplate.Name);
                    mission.Value = float.Parse(mission.configValue, CultureInfo.InvariantCulture.NumberFormat);
                }

                // Anything is not looked up in any table. It is matched only by this string
                // comparison and gets the id -1.
                if (mission.configTarget[i] == "Anything")
                {
                    mission.TargetId.Add(-1);
                    mission.TargetName.Add("Anything");
                    mission.Value = float.Parse(mission.configValue, CultureInfo.InvariantCulture.NumberFormat);
                }
            }
        }

        /// <summary>
        /// Sets Active, which CoroutineWaitingForLoadFinished later uses to rebuild activeMissions
        /// from a savegame, and attaches the watcher right away.
        /// </summary>
        public void AcceptCharacterMission(CharacterMission mission)
        {
            mission.Active = true;
            ActiveMissions.Add(mission);
            SetupMissionWatcher(mission);

            OnCharacterMissionAccepted?.Invoke(mission);

            // Removing before adding keeps a single Save handler on OnSave however often this
            // runs, and restores it if it had been removed.
            saveManager.OnSave -= Save;
            saveManager.OnSave += Save;
        }

        public void CompleteCharacterMission(CharacterMission mission)
        {
            // Only a mission already flagged Completed plays the sound and is removed. For any
            // other mission, the call just refreshes the Save subscription.
            if (mission.Completed)
            {
                SoundManager.Instance.PlaySound(SoundNames.GetCurrency, SoundBus.UI, PitchStates.Cents, VolumeVariation.None, 0.45f);

                // Removed from both lists, so it no longer counts toward maximumQuests and is left
                // out of the next save.
                missionList.Remove(mission);
                ActiveMissions.Remove(mission);

                OnCharacterMissionCompleted?.Invoke(mission);
            }

            saveManager.OnSave -= Save;
            saveManager.OnSave += Save;
        }

        public void DeclineCharacterMission(CharacterMission mission)
        {
            // Declining costs the player the rewards: each one is passed negated, so an
            // EcologyReward of 6 enters the statistic as -6.
            StatisticsManager.Instance.AddActionStatistic(-mission.EcologyReward, -mission.SocialReward, -mission.EconomyReward);

            missionList.Remove(mission);
            ActiveMissions.Remove(mission);

            OnCharacterMissionDeclined?.Invoke(mission);

            saveManager.OnSave -= Save;
            saveManager.OnSave += Save;
        }

        /// <summary>
        /// Raises OnCharacterMissionDeclined for each offered mission but applies no reward
        /// penalty, unlike DeclineCharacterMission.
        /// </summary>
        public void ClearCharacterMissions()
        {
            foreach (Mission mission in missionList)
            {
                CharacterMission character = mission as CharacterMission;

                if (character != null)
                    OnCharacterMissionDeclined?.Invoke(character);
            }

            // The list is cleared after the loop, since removing items inside the foreach would
            // throw for modifying the list during enumeration.
            missionList.Clear();
            Instance.SelectedMission = null;
        }

        public void CreateRandomMission()
        {
            if (missionList.Count >= maximumQuests)
                return;

            CharacterMission newCharacterMission = GetRandomCharacterMission();

            missionList.Add(newCharacterMission);

            OnCharacterMissionCreated?.Invoke(newCharacterMission);
        }

        /// <summary>
        /// configId picks the template table and missionId the row within it. An unknown configId
        /// returns without creating anything.
        /// </summary>
        public void CreateMission(int configId, int missionId)
        {
            if (missionList.Count >= maximumQuests)
                return;

            CharacterMission newCharacterMission = null;

            switch (configId)
            {
                case Config.ConfigID.MissionGeneralTemplate:
                    newCharacterMission = GetGeneralMission(missionId);
                    break;
                case Config.ConfigID.MissionBuildingsTemplate:
                    newCharacterMission = GetBuildingMission(missionId);
                    break;
                case Config.ConfigID.MissionItemsTemplate:
                    newCharacterMission = GetItemMission(missionId);
                    break;

                default:
                    return;
            }

            missionList.Add(newCharacterMission);

            OnCharacterMissionCreated?.Invoke(newCharacterMission);
        }

        /// <summary>
        /// Runs for the life of the manager. Each pass creates one mission first and then waits
        /// questSpawnInterval seconds. With an interval of 0.001 or less it only waits a frame and
        /// checks again, so raising the interval resumes spawning without restarting the coroutine.
        /// </summary>
        private IEnumerator QuestSpawn()
        {
            while (true)
            {
                if (questSpawnInterval > 0.001f)
                {
                    CreateRandomMission();
                    yield return new WaitForSeconds(questSpawnInterval);
                }
                else
                {
                    yield return null;
                }
            }
        }

        private CharacterMission GetRandomCharacterMission()
        {
            // The int overload of Random.Range excludes its upper bound, so randomRange is 1, 2 or
            // 3 with equal odds, one value per template table.
            int maxRange = 4;
            int randomRange = UnityEngine.Random.Range(1, maxRange);

            if (randomRange == 1)
            {
                // The table is chosen first and then a row within it, so each row of a table with
                // 2 rows has a 1 in 6 chance, while each row of a table with 10 rows has 1 in 30.
                int random = UnityEngine.Random.Range(0, MissionGeneralTemplate.GetConfigs().Count);
                MissionGeneralTemplate missionTemplate = MissionGeneralTemplate.GetConfigs()[random];

                return GetGeneralMission(missionTemplate.Id);
            }
            else if (randomRange == 2)
            {
                int random = UnityEngine.Random.Range(0, MissionBuildingsTemplate.GetConfigs().Count);
                MissionBuildingsTemplate missionTemplate = MissionBuildingsTemplate.GetConfigs()[random];

                return GetBuildingMission(missionTemplate.Id);
            }
            else if (randomRange == 3)
            {
                int random = UnityEngine.Random.Range(0, MissionItemsTemplate.GetConfigs().Count);
                MissionItemsTemplate missionTemplate = MissionItemsTemplate.GetConfigs()[random];

                return GetItemMission(missionTemplate.Id);
            }

            return null;
        }

        /// <summary>
        /// Builds an offered mission from a general template. A random influencer from the template
        /// supplies the character, the stat rewards and the texts, the amount is drawn between Min
        /// and Max, and the money reward scales with that amount.
        /// </summary>
        private CharacterMission GetGeneralMission(int id)
        {
            CharacterMission mission = new CharacterMission();
            MissionGeneralTemplate generalMission = MissionGeneralTemplate.GetConfig(id);

            if (generalMission == null)
                return null;

            InfluencerTemplate randomInfluencer = GetRandomInfluencer(generalMission);
            mission.Character = randomInfluencer.Name;

            mission.TargetId.Add(generalMission.Id);
            mission.TargetName.Add(generalMission.Name);

            mission.Multiplier = generalMission.Multiplier;
            // General and item missions base their stat rewards on the influencer's reduce values
            // times the template multiplier. Building missions use the template's own reward
            // impacts instead.
            mission.EcologyReward = randomInfluencer.EcologyReduce * mission.Multiplier;
            mission.EconomyReward = randomInfluencer.EconomyReduce * mission.Multiplier;
            mission.SocialReward = randomInfluencer.SocialReduce * mission.Multiplier;
            mission.Value = UnityEngine.Random.Range(generalMission.Min, generalMission.Max);

            // Money is interpolated by where Value lies between Min and Max. With Min 10, Max 20,
            // money from 100 to 200 and Value 15, t is 0.5 and RewardMoney is 150; the int cast
            // drops any fraction.
            mission.RewardMoney = (int)Mathf.Lerp((float)generalMission.RewardMoneyMin, (float)generalMission.RewardMoneyMax, (mission.Value - generalMission.Min) / (generalMission.Max - generalMission.Min));
            mission.Action = generalMission.Action;

            // Only "Increase" maps to Increase. "Reduce" and any other action text both give
            // Reduce, which MissionTypeGeneral watches with a Less check.
            if (mission.Action == "Increase")
                mission.Type = MissionType.Increase;
            else if (mission.Action == "Reduce")
                mission.Type = MissionType.Reduce;
            else
                mission.Type = MissionType.Reduce;

            SetupMissionText(randomInfluencer, mission);

            return mission;
        }

        private CharacterMission GetBuildingMission(int id)
        {
            CharacterMission mission = new CharacterMission();
            MissionBuildingsTemplate buildingsMission = MissionBuildingsTemplate.GetConfig(id);

            if (buildingsMission == null)
                return null;

            InfluencerTemplate randomInfluencer = GetRandomInfluencer(buildingsMission);
            mission.Character = randomInfluencer.Name;

            mission.TargetId.Add(buildingsMission.Id);
            mission.TargetName.Add(buildingsMission.Name);

            mission.Multiplier = buildingsMission.Multiplier;
            mission.EcologyReward = buildingsMission.RewardImpactEcology * mission.Multiplier;
            mission.EconomyReward = buildingsMission.RewardImpactEconomy * mission.Multiplier;
            mission.SocialReward = buildingsMission.RewardImpactSocial * mission.Multiplier;
            mission.Value = UnityEngine.Random.Range(buildingsMission.MinAmount, buildingsMission.MaxAmount);

            mission.RewardMoney = (int)Mathf.Lerp((float)buildingsMission.RewardMoneyMin, (float)buildingsMission.RewardMoneyMax, (mission.Value - buildingsMission.MinAmount) / (buildingsMission.MaxAmount - buildingsMission.MinAmount));

            // Building missions always get type Build, whose watcher is set up in
            // MissionTypeBuilding.
            mission.Type = MissionType.Build;

            SetupMissionText(randomInfluencer, mission);

            return mission;
        }

        private CharacterMission GetItemMission(int id)
        {
            CharacterMission mission = new CharacterMission();
            MissionItemsTemplate itemMission = MissionItemsTemplate.GetConfig(id);

            if (itemMission == null)
                return null;

            InfluencerTemplate randomInfluencer = GetRandomInfluencer(itemMission);
            mission.Character = randomInfluencer.Name;

            mission.TargetId.Add(itemMission.Id);
            mission.TargetName.Add(itemMission.Name);

            mission.Multiplier = itemMission.Multiplier;
            mission.EcologyReward = randomInfluencer.EcologyReduce * mission.Multiplier;
            mission.EconomyReward = randomInfluencer.EconomyReduce * mission.Multiplier;
            mission.SocialReward = randomInfluencer.SocialReduce * mission.Multiplier;
            mission.Value = UnityEngine.Random.Range(itemMission.MinAmount, itemMission.MaxAmount);

            mission.RewardMoney = (int)Mathf.Lerp((float)itemMission.RewardMoneyMin, (float)itemMission.RewardMoneyMax, (mission.Value - itemMission.MinAmount) / (itemMission.MaxAmount - itemMission.MinAmount));
            mission.Action = itemMission.Action;

            // An action other than Produce, Import or Export leaves Type as CharacterMission
            // initialises it.
            if (mission.Action == "Produce")
                mission.Type = MissionType.Produce;
            else if (mission.Action == "Import")
                mission.Type = MissionType.Import;
            else if (mission.Action == "Export")
                mission.Type = MissionType.Export;

            SetupMissionText(randomInfluencer, mission);

            return mission;
        }

        /// <summary>
        /// Picks a random id from the template's Influencer array and looks that id up. The int
        /// Random.Range gives an index from 0 to Length - 1, so the array needs at least one entry.
        /// </summary>
        private InfluencerTemplate GetRandomInfluencer(MissionTemplate missionTemplate)
        {
            int random = UnityEngine.Random.Range(0, missionTemplate.Influencer.Length);
            return InfluencerTemplate.GetConfig(missionTemplate.Influencer[random]);
        }

        #region MissionSetup

        /// <summary>
        /// Title and description are drawn independently, so any title of the influencer can pair
        /// with any of its descriptions. Both arrays need at least one entry.
        /// </summary>
        private void SetupMissionText(InfluencerTemplate influencer, CharacterMission mission)
        {
            //Title
            int titleLenght = influencer.Titles.Length;
            int random = UnityEngine.Random.Range(0, titleLenght);
            mission.Title = influencer.Titles[random];

            //Description
            int descriptionLenght = influencer.Descriptions.Length;
            int random1 = UnityEngine.Random.Range(0, descriptionLenght);
            mission.Description = influencer.Descriptions[random1];
        }
        #endregion

        #region MissionWatcher
        /// <summary>
        /// Each helper tests the mission type itself and does nothing for types it does not handle.
        /// The type sets they test do not overlap, so a mission gets at most one watcher, and a
        /// type none of them tests gets none.
        /// </summary>
        public void SetupMissionWatcher(Mission newMission)
        {

            MissionTypeUpgrade(newMission);
            MissionTypeItem(newMission);
            MissionTypeBuilding(newMission);
            MissionTypeGeneral(newMission);
            MissionTypeComparison(newMission);
        }

        private void MissionTypeUpgrade(Mission mission)
        {
            if (mission.Type == MissionType.Technology)
            {
                // Each watcher is built with the event it watches and then subscribed to that same
                // event through CheckMission. The same pattern repeats for every mission type
                // below.
                MissionWatcher watcher = new MissionWatcher(mission, gameManager.OnTechnologyUnlockedMission, MissionCheckTypes.Greater);
                gameManager.OnTechnologyUnlockedMission += watcher.CheckMission;
            }
        }

        private void MissionTypeItem(Mission mission)
        {
            if (mission.Type == MissionType.Produce)
            {
                MissionWatcher watcher = new MissionWatcher(mission, GlobalStorage.Instance.OnItemAddedMission, MissionCheckTypes.Greater);
                GlobalStorage.Instance.OnItemAddedMission += watcher.CheckMission;
            }
            else if (mission.Type == MissionType.Import)
            {
                MissionWatcher watcher = new MissionWatcher(mission, TradingManager.Instance.OnImportMissionEvent, MissionCheckTypes.Greater);
                TradingManager.Instance.OnImportMissionEvent += watcher.CheckMission;
            }
            else if (mission.Type == MissionType.Export)
            {
                MissionWatcher watcher = new MissionWatcher(mission, TradingManager.Instance.OnExportMissionEvent, MissionCheckTypes.Greater);
                TradingManager.Instance.OnExportMissionEvent += watcher.CheckMission;
            }
        }

        private void MissionTypeBuilding(Mission mission)
        {
            if (mission.Type == MissionType.Build)
            {
                // A Value of 0 is watched with an Equal check instead of Greater. If no building
                // with TargetId[0] is registered at this moment, the mission is flagged completed
                // at once.
                if (mission.Value == 0)
                {
                    MissionWatcher watcher = new MissionWatcher(mission, BuildingManager.Instance.OnBuildingRegisteredMission, MissionCheckTypes.Equal);
                    BuildingManager.Instance.OnBuildingRegisteredMission += watcher.CheckMission;

                    // Only the first target id is checked, by scanning every registered building.
                    if (BuildingManager.Instance.GetBuildings().Where(x => x.Template.Id == mission.TargetId[0]).Count() == 0)
                    {
                        mission.Completed = true;
                    }
                }
                else
                {
                    MissionWatcher watcher = new MissionWatcher(mission, BuildingManager.Instance.OnBuildingRegisteredMission, MissionCheckTypes.Greater);
                    BuildingManager.Instance.OnBuildingRegisteredMission += watcher.CheckMission;
                }
            }
            else if (mission.Type == MissionType.Destroy)
            {
                // Destroy missions watch building unregistrations with a Greater check.
                MissionWatcher watcher = new MissionWatcher(mission, BuildingManager.Instance.OnBuildingUnregisteredMission, MissionCheckTypes.Greater);
                BuildingManager.Instance.OnBuildingUnregisteredMission += watcher.CheckMission;
            }
        }

        private void MissionTypeGeneral(Mission mission)
        {
            // Reduce and Less missions use the Less check; every other type uses Greater.
            MissionCheckTypes checkTypes = MissionCheckTypes.Greater;

            if (mission.Type == MissionType.Reduce || mission.Type == MissionType.Less)
            {
                checkTypes = MissionCheckTypes.Less;
            }

            // Percentage missions are handled only for targets 2, 3, 4 and 7, and they never seed
            // CurrentValue; any other target id gets no watcher.
            if (mission.Type == MissionType.Percentage)
            {
                if (mission.TargetId[0] == 2)
                {
                    MissionWatcher watcher = new MissionWatcher(mission, gameManager.OnEcologyChangedMission, checkTypes);
                    watcher.addEventAmountToCurrentValue = false;
                    gameManager.OnEcologyChangedMission += watcher.CheckMission;
                    return;
                }

                if (mission.TargetId[0] == 3)
                {
                    MissionWatcher watcher = new MissionWatcher(mission, gameManager.OnSocialChangedMission, checkTypes);
                    watcher.addEventAmountToCurrentValue = false;
                    gameManager.OnSocialChangedMission += watcher.CheckMission;
                    return;
                }

                if (mission.TargetId[0] == 4)
                {
                    MissionWatcher watcher = new MissionWatcher(mission, gameManager.OnEconomyChangedMission, checkTypes);
                    watcher.addEventAmountToCurrentValue = false;
                    gameManager.OnEconomyChangedMission += watcher.CheckMission;
                    return;
                }

                if (mission.TargetId[0] == 7)
                {
                    MissionWatcher watcher = new MissionWatcher(mission, gameManager.OnPopulationNeedsChangedMission, checkTypes);
                    watcher.addEventAmountToCurrentValue = false;
                    gameManager.OnPopulationNeedsChangedMission += watcher.CheckMission;
                    return;
                }
            }
            else if (checkTypes == MissionCheckTypes.Less || mission.Type == MissionType.Greater || mission.Type == MissionType.Achieve || mission.Type == MissionType.Increase)
            {
                if (mission.TargetId[0] == 1)
                {
                    // Achieve and Greater missions start from the live game value, so progress
                    // counts from the present level. Increase, Reduce and Less keep the
                    // CurrentValue the mission already holds.
                    if (mission.Type == MissionType.Achieve || mission.Type == MissionType.Greater)
                        mission.CurrentValue = gameManager.GameValues.Population.GetValue();

                    MissionWatcher watcher = new MissionWatcher(mission, gameManager.OnPopulationChangedMission, checkTypes);
                    watcher.addEventAmountToCurrentValue = false;
                    gameManager.OnPopulationChangedMission += watcher.CheckMission;
                    return;
                }

                if (mission.TargetId[0] == 2)
                {
                    if (mission.Type == MissionType.Achieve || mission.Type == MissionType.Greater)
                        mission.CurrentValue = gameManager.Ecology;

                    MissionWatcher watcher = new MissionWatcher(mission, gameManager.OnEcologyChangedMission, checkTypes);
                    watcher.addEventAmountToCurrentValue = false;
                    gameManager.OnEcologyChangedMission += watcher.CheckMission;
                    return;
                }

                if (mission.TargetId[0] == 3)
                {
                    if (mission.Type == MissionType.Achieve || mission.Type == MissionType.Greater)
                        mission.CurrentValue = gameManager.Social;

                    MissionWatcher watcher = new MissionWatcher(mission, gameManager.OnSocialChangedMission, checkTypes);
                    watcher.addEventAmountToCurrentValue = false;
                    gameManager.OnSocialChangedMission += watcher.CheckMission;
                    return;
                }

                if (mission.TargetId[0] == 4)
                {
                    if (mission.Type == MissionType.Achieve || mission.Type == MissionType.Greater)
                        mission.CurrentValue = gameManager.Economy;

                    MissionWatcher watcher = new MissionWatcher(mission, gameManager.OnEconomyChangedMission, checkTypes);
                    watcher.addEventAmountToCurrentValue = false;
                    gameManager.OnEconomyChangedMission += watcher.CheckMission;
                    return;
                }

                if (mission.TargetId[0] == 5)
                {
                    if (mission.Type == MissionType.Achieve || mission.Type == MissionType.Greater)
                        mission.CurrentValue = gameManager.GameValues.Traffic.GetValue();

                    MissionWatcher watcher = new MissionWatcher(mission, gameManager.OnTrafficChangedMission, checkTypes);
                    watcher.addEventAmountToCurrentValue = false;
                    gameManager.OnTrafficChangedMission += watcher.CheckMission;
                    return;
                }

                if (mission.TargetId[0] == 6)
                {

                    return;
                }

                // Target 7 gets a watcher here too, but its CurrentValue is not seeded, even for
                // Achieve or Greater.
                if (mission.TargetId[0] == 7)
                {
                    MissionWatcher watcher = new MissionWatcher(mission, gameManager.OnPopulationNeedsChangedMission, checkTypes);
                    watcher.addEventAmountToCurrentValue = false;
                    gameManager.OnPopulationNeedsChangedMission += watcher.CheckMission;
                    return;
                }

                if (mission.TargetId[0] == 8)
                {
                    if (mission.Type == MissionType.Achieve || mission.Type == MissionType.Greater)
                        mission.CurrentValue = gameManager.GameValues.Energy.GetValue();

                    MissionWatcher watcher = new MissionWatcher(mission, gameManager.OnEnergyChangedMission, checkTypes);
                    watcher.addEventAmountToCurrentValue = false;
                    gameManager.OnEnergyChangedMission += watcher.CheckMission;
                    return;
                }
            }
        }

        /// <summary>
        /// Comparison missions are recognised by their first two target names, so TargetName needs
        /// at least two entries. Pairs other than the two below get no watcher.
        /// </summary>
        private void MissionTypeComparison(Mission mission)
        {
            if (mission.Type == MissionType.Comparison)
            {
                // Names are compared exactly, so the config must spell these lowercase strings the
                // same way.
                if (mission.TargetName[0] == "maxpopulation" && mission.TargetName[1] == "currentworkplaces")
                {
                    MissionWatcher watcher = new MissionWatcher(mission, gameManager.OnComparePopulationAndWorkplacesMission, MissionCheckTypes.Greater);
                    watcher.addEventAmountToCurrentValue = false;
                    gameManager.OnComparePopulationAndWorkplacesMission += watcher.CheckMission;
                }


                if (mission.TargetName[0] == "currentenergyneeded" && mission.TargetName[1] == "currentenergyproduced")
                {
                    MissionWatcher watcher = new MissionWatcher(mission, gameManager.OnCompareEnergyAndEnergyNeededMission, MissionCheckTypes.Greater);
                    watcher.addEventAmountToCurrentValue = false;
                    gameManager.OnCompareEnergyAndEnergyNeededMission += watcher.CheckMission;
                }
            }
        }

        #endregion

        /// <summary>
        /// Lets other code raise this manager's events. The typed Trigger methods below cast with
        /// as, so a mission of another subclass reaches subscribers as null.
        /// </summary>
        public void TriggerValueChanged(Mission mission, float currentValue, float amountChanged)
        {
            OnValueChanged?.Invoke(mission, currentValue, amountChanged);
        }

        public void TriggerInfluencerWatcher(Mission mission)
        {
            OnInfluencerWatcherTriggered?.Invoke(mission as InfluencerMission);
        }

        public void TriggerVictorMission(Mission mission)
        {
            OnVictoryMissionCompleted?.Invoke(mission as VictoryMission);
        }

        public void TriggerCharacterMission(Mission mission)
        {
            OnCharacterMissionCompleted?.Invoke(mission as CharacterMission);
        }

        public void TriggerVictoryMissionUnComplete(Mission mission)
        {
            OnVictoryMissionUnCompleted?.Invoke(mission as VictoryMission);
        }

        /// <summary>
        /// Copies the lists themselves, so later changes to missionList or victoryMissionList do
        /// not alter the saved lists. The mission objects inside are shared.
        /// </summary>
        public virtual void Save(Savegame.Savegame savegame)
        {
            saveData = new MissionSavedata();
            saveData.characterMissionList = new List<CharacterMission>(missionList);
            saveData.victoryMissionList = new List<VictoryMission>(victoryMissionList);

            savegame.MissionSavedata = saveData;
        }

        /// <summary>
        /// For a new game there is nothing to restore, so victory missions go straight into
        /// activeMissions and get watchers. A loaded game defers all of this to
        /// CoroutineWaitingForLoadFinished.
        /// </summary>
        public virtual void Load(Savedata savedata)
        {
            if (LevelManager.Instance.NewGame == false)
            {
                StartCoroutine(CoroutineWaitingForLoadFinished(savedata));
                return;
            }


            // Victory missions always become active, while character missions do so only once
            // accepted.
            foreach (VictoryMission mission in victoryMissionList)
            {
                ActiveMissions.Add(mission);
            }

            foreach (Mission mission in ActiveMissions)
            {
                SetupMissionWatcher(mission);
            }
        }

        private IEnumerator CoroutineWaitingForLoadFinished(Savedata savedata)
        {
            // Saved data is applied only after the level reports loading finished.
            yield return new WaitUntil(() => LevelManager.Instance.LoadingFinished);

            // Savedata of another type leaves loadedData null. The config-built victory missions
            // are then wired up unchanged and no character missions are restored.
            MissionSavedata loadedData = savedata as MissionSavedata;

            if (loadedData != null)
            {
                // Character missions are taken over whole from the save, replacing any already
                // offered.
                missionList = new List<CharacterMission>(loadedData.characterMissionList);

                foreach (VictoryMission missionData in loadedData.victoryMissionList)
                {
                    // Saved victory missions are matched to the config-built ones by template Id,
                    // and only CurrentValue and Completed are copied over. A saved mission with no
                    // match is dropped, so titles, values and targets always come from the current
                    // config.
                    VictoryMission mission = victoryMissionList.Find(x => x.template.Id == missionData.template.Id);

                    if (mission != null)
                    {
                        mission.CurrentValue = missionData.CurrentValue;
                        mission.Completed = missionData.Completed;
                    }
                }
            }

            // activeMissions is rebuilt from the Active flag set by AcceptCharacterMission, so
            // missions accepted before saving get their watchers back.
            foreach (CharacterMission mission in missionList)
            {
                if (mission.Active)
                {
                    ActiveMissions.Add(mission);
                }
            }

            foreach (VictoryMission mission in victoryMissionList)
            {
                ActiveMissions.Add(mission);
            }

            foreach (Mission mission in ActiveMissions)
            {
                SetupMissionWatcher(mission);
            }

            // Influencer watchers load last, after every mission watcher exists. If there is no
            // current savegame, the null-conditional passes null.
            InfluencerManager.Instance.Load(saveManager.CurrentSavegame?.InfluencerWatcherSavedata);
        }
    }
}
