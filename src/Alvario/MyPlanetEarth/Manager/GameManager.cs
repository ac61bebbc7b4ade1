/*
 * Holds one scenario's money, the three impact values (economy, ecology, social) and the play
 * time, and owns the upgrade, needs, game-value, recorder, event and sequence objects that make up
 * a running game. Awake builds the singleton and the helper objects and waits for configuration
 * loading; Setup then connects value-change events to the mission callbacks. A session runs
 * CurrentScenario → InitializeCurrentScenario or Load → OnStartGame, and ends with OnExitGame,
 * which clears every value and the scenario. The impact loop process is created on start or load,
 * and its tick events feed the economy, ecology and social mission callbacks. Save and Load pass
 * one GameStatsSavedata through every owned object in the same order.
 */
using System;
using JaldaVex;
using Alvario.MyPlanetEarth.Configuration;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Console;
using Alvario.MyPlanetEarth.Grids;
using static Alvario.MyPlanetEarth.Interactables.House;
using Alvario.MyPlanetEarth.Interface.Popups.Helper;
using Alvario.MyPlanetEarth.Savegame;
using Alvario.Modules.ConfigModule;
using Alvario.Modules.Core;
using UnityEngine;
using UnityEngine.Events;

namespace Alvario.MyPlanetEarth.Manager
{
    /// <summary>
    /// Keeps track of money and the impact values economy, ecology and social of the current scenario,
    /// runs the impact loop and forwards value changes to missions.
    /// </summary>
    public class GameManager : MonoBehaviour, ISaveable
    {
        // > Singleton
        private static GameManager instance;
        public static GameManager Instance => instance;

        [Header("GameManager Runtimevalues")]
        [SerializeField] private int money = 0;
        [SerializeField] private float economy = 0f;
        [SerializeField] private float ecology = 0f;
        [SerializeField] private float social = 0f;
        [SerializeField] private int totalGameTime = 0;
        [SerializeField] private Camera mainCamera;

        private DataRecorder dataRecorder;
        private EventManager eventManager;
        private SequenceManager sequenceManager;

        private ImpactLoopProcess impactLoopProcess;

        private ScenariosTemplate currentScenario;

        public TechnologyUpgrades TechnologyUpgrades
        {
            get { return technologyUpgrades; }
        }
      
        public EducationProgramUpgrades EducationProgramUpgrades
        {
            get { return educationProgramUpgrades; }
        }

        public GlobalUpgrades GlobalUpgrades
        {
            get { return globalUpgrades; }
        }

        private readonly TechnologyUpgrades technologyUpgrades = new();
        private readonly EducationProgramUpgrades educationProgramUpgrades = new();
        private readonly GlobalUpgrades globalUpgrades = new();
        private readonly BNEImpacts bneImpacts = new();
        private readonly PopulationNeeds populationNeeds = new();
        private readonly GameValues gameValues = new();

        public BNEImpacts BNEImpacts
        {
            get { return bneImpacts; }
        }

        public PopulationNeeds PopulationNeeds { 
            get { return populationNeeds; }  
        }

        public GameValues GameValues { get { return gameValues; } }

        public DataRecorder DataRecorder { get { return dataRecorder; } }
        public EventManager EventManager { get { return eventManager; } }
        public SequenceManager SequenceManager { get { return sequenceManager; } }
        public ImpactLoopProcess ImpactLoopProcess { get { return impactLoopProcess; } }

        public int Money
        {
            get { return money; }
            set
            {
                // Negative amounts are floored, so setting -20 stores 0, and listeners receive the
                // stored value.
                money = Mathf.Max(value, 0);
                OnMoneyChanged?.Invoke(money);
            }
        }

        public float Economy
        {
            get { return economy; }
            set
            {
                // With the GODMODE debug flag the assignment is dropped completely: no value is
                // stored and no event fires.
                if (DeveloperConsole.Instance.DebugFlags.HasFlag("GODMODE")) return;
                // The upper bound comes from currentScenario, so a scenario must be set before
                // this setter runs, including through Load and InitializeCurrentScenario.
                // Listeners get the value that was passed in, not the clamped one: with MaxEconomy
                // 100, setting 150 stores 100 but raises 150.
                economy = Mathf.Clamp(value, 0, MaxEconomy);
                OnEconomyChanged?.Invoke(value);
            }
        }

        public float Ecology
        {
            get { return ecology; }
            set
            {
                if (DeveloperConsole.Instance.DebugFlags.HasFlag("GODMODE")) return;
                ecology = Mathf.Clamp(value, 0, MaxEcology);
                OnEcologyChanged?.Invoke(value);
            }
        }

        public float Social
        {
            get { return social; }
            set
            {
                if (DeveloperConsole.Instance.DebugFlags.HasFlag("GODMODE")) return;
                social = Mathf.Clamp(value, 0, MaxSocial);
                OnSocialChanged?.Invoke(value);
            }
        }

        public int TotalGameTime
        {
            get { return totalGameTime; }
            set
            {
                totalGameTime = value;
                OnTotalGameTimeChanged?.Invoke(value);
            }
        }


        public Camera Camera
        {
            get
            {
                // The serialized camera takes priority, and Camera.main is only looked up when
                // that field is empty; the result is cached after the first lookup.
                if (mainCamera == null)
                {
                    mainCamera = Camera.main;
                }
                return mainCamera;
            }
        }

        public ScenariosTemplate CurrentScenario
        {
            get { return currentScenario; }
            set
            {
                currentScenario = value;
            }
        }

        /// <summary>
        /// All three maxima read from the current scenario and are not stored here, so they change
        /// as soon as CurrentScenario is replaced.
        /// </summary>
        public float MaxEconomy => currentScenario.MaxEconomy;
        public float MaxEcology => currentScenario.MaxEcology;
        public float MaxSocial => currentScenario.MaxSocial;


        public event Action<int> OnMoneyChanged;
        public event Action<float> OnEconomyChanged;
        public event Action<float> OnEcologyChanged;
        public event Action<float> OnSocialChanged;
        public event Action<int> OnTotalGameTimeChanged;

        /// <summary>
        /// These are public delegate fields rather than events, so any caller can overwrite the
        /// whole subscriber list by assigning to them.
        /// </summary>
        public UnityAction<MissionValues> OnTechnologyUnlockedMission;
        public UnityAction<MissionValues> OnPopulationChangedMission;
        public UnityAction<MissionValues> OnEconomyChangedMission;
        public UnityAction<MissionValues> OnEcologyChangedMission;
        public UnityAction<MissionValues> OnSocialChangedMission;
        public UnityAction<MissionValues> OnCurrentTrashChangedMission;
        public UnityAction<MissionValues> OnTrafficChangedMission;
        public UnityAction<MissionValues> OnPopulationNeedsChangedMission;
        public UnityAction<MissionValues> OnEnergyChangedMission;
        public UnityAction<MissionValues> OnComparePopulationAndWorkplacesMission;
        public UnityAction<MissionValues> OnCompareEnergyAndEnergyNeededMission;

        private void Awake()
        {
            // The first instance survives scene loads and becomes the singleton; a second instance
            // throws instead of destroying itself.
            if (instance == null)
            {
                DontDestroyOnLoad(gameObject);
                instance = this;

                ResourceManager.Instance.Initialize();
                TranslationManager.Instance.SetupTranslationModule();
                // Setup is attached before the config module is set up, so it is already listening
                // when the module reports that the configs have loaded.
                Config.Instance.OnConfigsLoaded += Setup;
                Config.Instance.SetupConfigModule(ModuleManager.RegisterModule<ConfigModule>());
                dataRecorder = new DataRecorder(this);
                eventManager = new EventManager();
                sequenceManager = new SequenceManager();
                DeveloperConsole.Instance.Setup();
            }
            else throw new DuplicateSingletonException();
        }

        private void Setup()
        {
            // Setup detaches itself so its subscriptions are added only once, even if configs load
            // again.
            Config.Instance.OnConfigsLoaded -= Setup;

            SavegameManager.Instance.OnSave += Save;

            technologyUpgrades.OnTechnologyUnlocked += SetupTechnologyUnlockedMission;
            // Population changes go to two handlers: the plain population mission and the
            // population-versus-workplaces comparison.
            GameValues.Population.OnValueChanged += SetupPopulationMission;
            GameValues.Traffic.OnValueChanged += SetupTrafficMission;
            GameValues.TotalRequiredEnergy.OnValueChanged += SetupEnergyMission;
            PopulationNeeds.OnPopulationNeedsFinished += SetupPopulationNeedsMission;
            GameValues.Population.OnValueChanged += SetupComparePopulationAndWorkplacesMission;
            GameValues.Workplaces.OnValueChanged += SetupComparePopulationAndWorkplacesMission;
            // The energy comparison is driven only by Energy changes. Changes to
            // TotalRequiredEnergy go to SetupEnergyMission instead.
            GameValues.Energy.OnValueChanged += SetupCompareEnergyAndEnergyNeededMission;

            SoundManager.Instance.Initialize(() =>
            {
                ScreenEffectsCanvas.Instance.FadeFromWhite(1.0f, null);
            });
        }

        private void SetupTechnologyUnlockedMission(TechnologiesTemplate template)
        {
            MissionValues missionValues = new MissionValues(template.Id, 1f);
            OnTechnologyUnlockedMission?.Invoke(missionValues);
        }

        private void SetupPopulationMission(int amount)
        {
            MissionValues missionValues = new MissionValues(1, (float)amount);
            OnPopulationChangedMission?.Invoke(missionValues);
        }
        /// <summary>
        /// The amount argument is ignored, and both values are read fresh. Either a population
        /// change or a workplace change therefore yields the current difference: population 120
        /// with 100 workplaces sends 20.
        /// </summary>
        private void SetupComparePopulationAndWorkplacesMission(int amount)
        {
            MissionValues missionValues = new MissionValues(1, (float)(GameValues.Population.GetValue() - GameValues.Workplaces.GetValue()));
            OnComparePopulationAndWorkplacesMission?.Invoke(missionValues);
        }

        private void SetupCompareEnergyAndEnergyNeededMission(int amount)
        {
            MissionValues missionValues = new MissionValues(1, (float)(GameValues.Energy.GetValue() - GameValues.TotalRequiredEnergy.GetValue()));
            OnCompareEnergyAndEnergyNeededMission?.Invoke(missionValues);
        }

        /// <summary>
        /// The default argument lets this run without a need. The need is never read; only the
        /// counts matter. With 3 solved and 2 declined needs, it sends 3 out of 5.
        /// </summary>
        private void SetupPopulationNeedsMission(PopulationNeed populationNeed = null)
        {
            MissionValues missionValues = new MissionValues(7, (float)PopulationNeeds.SolvedPopulationNeeds.Count, (float)(PopulationNeeds.SolvedPopulationNeeds.Count + PopulationNeeds.DeclinedPopulationNeeds.Count));
            OnPopulationNeedsChangedMission?.Invoke(missionValues);
        }

        /// <summary>
        /// Registered on the impact loop in StartImpactLoop. The old amount is unused, and the new
        /// amount is paired with the scenario maximum.
        /// </summary>
        private void SetupEconomyMission(float oldAmount, float newAmount)
        {
            MissionValues missionValues = new MissionValues(4, newAmount, MaxEconomy);
            OnEconomyChangedMission?.Invoke(missionValues);
        }

        private void SetupSocialMission(float oldAmount, float newAmount)
        {
            MissionValues missionValues = new MissionValues(3, newAmount, MaxSocial);
            OnSocialChangedMission?.Invoke(missionValues);
        }

        private void SetupEcologyMission(float oldAmount, float newAmount)
        {
            MissionValues missionValues = new MissionValues(2, newAmount, MaxEcology);
            OnEcologyChangedMission?.Invoke(missionValues);
        }

        private void SetupTrafficMission(int amount)
        {
            MissionValues missionValues = new MissionValues(5, (float)amount);
            OnTrafficChangedMission?.Invoke(missionValues);
        }

        private void SetupEnergyMission(int amount)
        {
            // Sends the required energy together with the energy currently available.
            MissionValues missionValues = new MissionValues(8, (float)amount, (float)GameValues.Energy.GetValue());
            OnEnergyChangedMission?.Invoke(missionValues);
        }

        public void InitializeCurrentScenario()
        {
            // Goes through the property setters, so change events fire and the values are clamped.
            // Under GODMODE the three impact values keep their previous values.
            Money = CurrentScenario.StartMoney;
            Economy = CurrentScenario.StartEconomy;
            Ecology = CurrentScenario.StartEcology;
            Social = CurrentScenario.StartSocial;
            populationNeeds.CreateItemPool();
        }

        public void ResetValues()
        {
            // Fields are written directly, so no events fire, no clamping applies and no scenario
            // is needed; this matters because OnExitGame calls it while the scenario may be about
            // to be cleared.
            money = 0;
            economy = 0f;
            ecology = 0f;
            social = 0f;
            totalGameTime = 0;

            gameValues.Reset();
            populationNeeds.Reset();
            technologyUpgrades.Clear();
            educationProgramUpgrades.Clear();
            globalUpgrades.Clear();
        }

        public void OnStartGame()
        {
            // The process manager is unpaused before the impact loop is started, and grid
            // resources are recomputed before ComputeAll runs.
            ProcessManager.Instance.Unpause();
            BaseGrid.Instance.GridResources.RecomputeMapResources();
            GameValues.ComputeAll();
            StartImpactLoop();

            dataRecorder.StartRecording();

            VehicleManager.Instance.Setup();

            eventManager.OnStartGame();
        }

        public void OnExitGame()
        {
            // Event and sequence handling are shut down first, then the loop is stopped and the
            // values are reset; the scenario is cleared last.
            eventManager.OnExitGame();
            sequenceManager.OnExitGame();
            StopImpactLoop();
            ResetValues();
            dataRecorder.ClearRecords();
            VehicleManager.Instance.Stop();
            currentScenario = null;
        }

        public void StartImpactLoop()
        {
            // The null check makes repeated calls harmless. For example, a Load followed by
            // OnStartGame starts only one process and subscribes the mission handlers once.
            if (impactLoopProcess == null)
            {
                impactLoopProcess = new();
                ProcessManager.Instance.StartProcess(impactLoopProcess);

                impactLoopProcess.OnEcologyTickChange += SetupEcologyMission;
                impactLoopProcess.OnSocialTickChange += SetupSocialMission;
                impactLoopProcess.OnEconomyTickChange += SetupEconomyMission;
               
            }
        }

        public void StopImpactLoop()
        {
            // Clearing the reference lets the next StartImpactLoop create a fresh process with
            // fresh subscriptions.
            ProcessManager.Instance.StopProcess(impactLoopProcess);
            impactLoopProcess = null;
        }
        #region savegame functions

        public void Save(Savegame.Savegame savegame)
        {
            var saveData = new GameStatsSavedata();

            saveData.Social = Social;
            saveData.Ecology = Ecology;
            saveData.Economy = Economy;
            saveData.Money = Money;
            saveData.TotalGameTime = TotalGameTime;

            // A snapshot is taken first so that the stored records include the state at the moment
            // of saving.
            dataRecorder.SnapshotRecord();
            saveData.DetailedDataRecords = dataRecorder.DataRecords;

            // Each owned object writes its own part into the same save data object.
            gameValues.Save(saveData);
            eventManager.Save(saveData);
            sequenceManager.Save(saveData);
            populationNeeds.Save(saveData);
            technologyUpgrades.Save(saveData);
            educationProgramUpgrades.Save(saveData);
            globalUpgrades.Save(saveData);

            savegame.GameStatsSaveData = saveData;
        }

        public void Load(Savedata savedata)
        {
            // The cast throws if anything other than a GameStatsSavedata is passed. The setters
            // below raise their change events, and under GODMODE the impact values keep their
            // current state.
            var savegameData = (GameStatsSavedata)savedata;

            Social = savegameData.Social;
            Ecology = savegameData.Ecology;
            Economy = savegameData.Economy;
            Money = savegameData.Money;
            TotalGameTime = savegameData.TotalGameTime;
            dataRecorder.SetData(savegameData.DetailedDataRecords);

            gameValues.Load(savegameData);
            eventManager.Load(savegameData);
            sequenceManager.Load(savegameData);
            populationNeeds.Load(savegameData);
            technologyUpgrades.Load(savegameData);
            educationProgramUpgrades.Load(savegameData);
            globalUpgrades.Load(savegameData);

            // Derived values are recomputed only after every part has been restored. The loop is
            // then started, or left running if it already exists.
            GameValues.ComputeAll();
            StartImpactLoop();
        }
        #endregion
    }
}
