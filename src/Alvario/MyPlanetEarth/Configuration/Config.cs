/*
 * Downloads the game's configuration data through a ConfigModule and loads it into typed sheets.
 * SetupConfigModule configures the module, subscribes OnConfigModuleDownloaded and starts the
 * download. On success that handler reads every named template file from local storage, then one
 * scenario sheet per ScenarioIds entry. It then copies the module's sheets into Configs, sets
 * IsLoaded and raises OnConfigsLoaded. On failure it logs, shows a NoInternetPopup and leaves
 * IsLoaded false. The file also holds a Newtonsoft-based serializer for the module, serializable
 * session log records and static id allow-lists for buildings, upgrades and education programs.
 */
using System;
using System.Collections.Generic;
using Alvario.Modules.ConfigModule;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interface.Popups;
using Alvario.MyPlanetEarth.Manager;
using Debug = UnityEngine.Debug;

namespace Alvario.MyPlanetEarth.Configuration
{
    public class Config
    {
        /// <summary>
        /// Sheet ids that pair each template type with its slot in the module; LoadAllConfigs
        /// passes these alongside the file names.
        /// </summary>
        public static class ConfigID
        {
            public const int StartValuesTemplate = 1;
            public const int RessourceBuildingsTemplate = 2;
            public const int ProductionBuildingsTemplate = 3;
            public const int TrashTemplate = 4;
            public const int EnergyBuildingsTemplate = 5;
            public const int HousesTemplate = 6;
            public const int RessourcesTemplate = 7;
            public const int ProductsTemplate = 8;
            public const int MapRessourcesTemplate = 9;
            public const int RecyclingBuilddingsTemplate = 10;
            public const int SocialBuildingsTemplate = 11;
            public const int PopulationNeedsTemplate = 12;
            public const int TechnologiesTemplate = 13;
            public const int EnvironmentImpactsTemplate = 14;
            public const int UpgradesTemplate = 15;
            public const int CopyRightTemplate = 16;
            public const int PopulationNeedTimestampsTemplate = 17;
            public const int LevelTemplate = 18;
            public const int ImportExportTemplate = 20;
            public const int MultiplierWithResource = 21;
            public const int MissionBuildingsTemplate = 22;
            public const int MissionItemsTemplate = 23;
            public const int MissionGeneralTemplate = 24;

            public const int InfluencerTemplate = 25;
            public const int ScenarioWinStatsTemplate = 26;
            public const int EducationProgramTemplate = 27;
            public const int InfluencerTriggersTemplate = 28;

            public const int BNERessourcesTemplate = 29;
            public const int SDGTemplate = 30;

            public const int QuestionTemplate = 31;

            public const int BNEImpacts = 33;

            public const int GlobalUpgradesTemplate = 34;

            public const int ScenarioIdsTemplate = 35;

            public const int GameEventsTemplate = 36;

            public const int SequencesTemplate = 37;
        }

        /// <summary>
        /// Each value equals a ConfigID, so casting a ConfigType to int yields the sheet id
        /// directly, e.g. BUILDING gives 2.
        /// </summary>
        public enum ConfigType
        {
            BUILDING = ConfigID.RessourceBuildingsTemplate,
            SOCIAL_BUILDING = ConfigID.SocialBuildingsTemplate
        }

        /// <summary>
        /// Created lazily by Instance; the private constructor makes that getter the only way to
        /// obtain a Config.
        /// </summary>
        private static Config instance;

        public const string GameConfigVersion = "1.22.0";
        public const string ApiToken = "YOUR_API_TOKEN";
        private const bool DebugMode = true;
        private const bool OfflinePlayable = false;

        /// <summary>
        /// False from the start of SetupConfigModule or Reload until LoadedConfigs has copied the
        /// sheets, so readers can tell whether Configs is current.
        /// </summary>
        private bool isLoaded = false;

        private Alvario.Modules.ConfigModule.ConfigModule configModule;
        /// <summary>
        /// Starts empty and is replaced wholesale in LoadedConfigs, so type-based lookups find
        /// nothing before the first successful load.
        /// </summary>
        private Dictionary<int, ConfigSheet> configs = new Dictionary<int, ConfigSheet>();

        private Config()
        {
        }

        public Dictionary<int, ConfigSheet> Configs { get => configs; set => configs = value; }

        public static Config Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new Config();
                }
                return instance;
            }
        }

        public bool IsLoaded => isLoaded;

        /// <summary>
        /// Raised once per successful load, after Configs and IsLoaded are set, so handlers can
        /// read sheets immediately.
        /// </summary>
        public event Action OnConfigsLoaded;

        /// <summary>
        /// Must run before Reload, HasScenarioConfigFile or any lookup, because it is the only
        /// place configModule is assigned.
        /// </summary>
        public void SetupConfigModule(Alvario.Modules.ConfigModule.ConfigModule cfgModule)
        {
            isLoaded = false;

            configModule = cfgModule;
            // Keeps the module's GameObject alive across scene loads, since this singleton keeps
            // referencing it.
            UnityEngine.Object.DontDestroyOnLoad(cfgModule.gameObject);

            try
            {
                configModule.DevelopMode = UnityEngine.Debug.isDebugBuild;
                configModule.ShowDebugLogs = true;
                configModule.GameConfigVersion = GameConfigVersion;
                configModule.ApiToken = ApiToken;

                configModule.SetSerializer(new NewtonsoftSerializer());

                // Subscribed before DownloadAll so that the completion callback is not missed;
                // Reload relies on this same subscription.
                configModule.ConfigDownloadHandler += OnConfigModuleDownloaded;
                configModule.DownloadAll(true, () => { });
            }
            catch (Exception exception)
            {
                Debug.LogError(exception.Message);

                // Any exception during setup is routed into the same failure path as a failed
                // download, with only Success set and Reasons left unassigned.
                OnConfigModuleDownloaded(null, new ConfigServerHandlerArgs
                {
                    Success = false
                });
            }
        }

        /// <summary>
        /// Clears the loaded flag, disposes the module's current data and downloads again;
        /// completion arrives through the handler registered in SetupConfigModule.
        /// </summary>
        public void Reload()
        {
            isLoaded = false;

            configModule.Dispose();

            configModule.DownloadAll(true, () => { });
        }

        /// <summary>
        /// A failed download stops here, so LoadAllConfigs and OnConfigsLoaded never run and
        /// IsLoaded stays false.
        /// </summary>
        private void OnConfigModuleDownloaded(object sender, ConfigServerHandlerArgs e)
        {
            if (e.Success == false)
            {
                Debug.LogError("Could not download config: " + e.Reasons);
                PopupManager.Instance.ShowPopup<NoInternetPopup>();
                return;
            }

            LoadAllConfigs();
        }

        private void LoadAllConfigs()
        {
            LoadConfig<RessourceBuildingTemplate>("RessourceBuildings", ConfigID.RessourceBuildingsTemplate);
            LoadConfig<ProductionBuildingsTemplate>("ProductionBuildings", ConfigID.ProductionBuildingsTemplate);
            LoadConfig<TrashTemplate>("Trash", ConfigID.TrashTemplate);
            LoadConfig<EnergyBuildingsTemplate>("EnergyBuildings", ConfigID.EnergyBuildingsTemplate);
            LoadConfig<HousesTemplate>("Houses", ConfigID.HousesTemplate);
            LoadConfig<ResourceTemplate>("Ressources", ConfigID.RessourcesTemplate);
            LoadConfig<ProductsTemplate>("Products", ConfigID.ProductsTemplate);
            LoadConfig<MapRessourcesTemplate>("MapRessources", ConfigID.MapRessourcesTemplate);
            LoadConfig<RecyclingBuildingsTemplate>("RecyclingBuildings", ConfigID.RecyclingBuilddingsTemplate);
            LoadConfig<SocialBuildingsTemplate>("SocialBuildings", ConfigID.SocialBuildingsTemplate);
            LoadConfig<PopulationNeedsTemplate>("PopulationNeed", ConfigID.PopulationNeedsTemplate);
            LoadConfig<TechnologiesTemplate>("Technologies", ConfigID.TechnologiesTemplate);
            LoadConfig<EnvironmentImpactsTemplate>("EnvironmentImpacts", ConfigID.EnvironmentImpactsTemplate);
            LoadConfig<UpgradesTemplate>("Upgrades", ConfigID.UpgradesTemplate);
            LoadConfig<ImportExportTemplate>("ImportExport", ConfigID.ImportExportTemplate);
            LoadConfig<InfluencerTemplate>("Influencer", ConfigID.InfluencerTemplate);
            LoadConfig<ScenarioWinStatsTemplate>("ScenarioWinStats", ConfigID.ScenarioWinStatsTemplate);
            LoadConfig<EducationProgramTemplate>("EducationProgram", ConfigID.EducationProgramTemplate);
            LoadConfig<GameEventsTemplate>("GameEvents", ConfigID.GameEventsTemplate);
            LoadConfig<BNEImpactsTemplate>("BNEImpacts", ConfigID.BNEImpacts);
            LoadConfig<GlobalUpgradesTemplate>("GlobalUpgrades", ConfigID.GlobalUpgradesTemplate);
            LoadConfig<ScenarioIdsTemplate>("ScenarioIds", ConfigID.ScenarioIdsTemplate);
            LoadConfig<SequencesTemplate>("Sequences", ConfigID.SequencesTemplate);

            LoadConfig<LevelTemplate>("Levels", ConfigID.LevelTemplate);
            LoadConfig<CopyRightTemplate>("CopyRightVersion", ConfigID.CopyRightTemplate);
            LoadConfig<MissionBuildingsTemplate>("MissionBuildings", ConfigID.MissionBuildingsTemplate);
            LoadConfig<MissionGeneralTemplate>("MissionGeneral", ConfigID.MissionGeneralTemplate);
            LoadConfig<MissionItemsTemplate>("MissionItems", ConfigID.MissionItemsTemplate);
            LoadConfig<BNERessourcesTemplate>("BNERessources", ConfigID.BNERessourcesTemplate);
            LoadConfig<SDGTemplate>("SDG", ConfigID.SDGTemplate);
            LoadConfig<QuestionTemplate>("Questions", ConfigID.QuestionTemplate);
            LoadConfig<InfluencerTriggersTemplate>("InfluencerTriggers", ConfigID.InfluencerTriggersTemplate);

            // Runs after every named sheet, ScenarioIds included, has been loaded, because it
            // enumerates ScenarioIdsTemplate entries.
            LoadScenarioConfigs();

            // Must come last so that GetSheets returns every sheet loaded above.
            LoadedConfigs();
        }

        /// <summary>
        /// Maps the scenario id to its table name through ConfigAPI and checks the module's local
        /// file path for it.
        /// </summary>
        public bool HasScenarioConfigFile(int id)
        {
            string configPath = configModule.GetLocalFilePath(Alvario.MyPlanetEarth.API.ConfigAPI.GetScenarioTableName(id));
            return configModule.ConfigFileExists<ScenariosJsonTemplate>(configPath);
        }

        /// <summary>
        /// Does nothing when no local file exists for the scenario, so absent scenario files are
        /// skipped without error. Each scenario gets its own sheet id from ConfigAPI.
        /// </summary>
        public void LoadScenarioConfig(int id)
        {
            if (HasScenarioConfigFile(id))
            {
                LoadConfig<ScenariosJsonTemplate>(Alvario.MyPlanetEarth.API.ConfigAPI.GetScenarioTableName(id), Alvario.MyPlanetEarth.API.ConfigAPI.GetScenarioConfigId(id));
            }
        }

        /// <summary>
        /// Loads one ScenariosJsonTemplate sheet for every entry returned by
        /// ScenarioIdsTemplate.GetConfigs.
        /// </summary>
        private void LoadScenarioConfigs()
        {
            List<ScenarioIdsTemplate> scenarioIds = ScenarioIdsTemplate.GetConfigs();

            foreach (var scenarioId in scenarioIds)
            {
                LoadScenarioConfig(scenarioId.Id);
            }
        }

        private void LoadedConfigs()
        {
            // Replaces the cached dictionary with the module's current sheets, so GetConfigs<T>()
            // sees the results of this load.
            Configs = configModule.GetSheets();
            isLoaded = true;

            OnConfigsLoaded?.Invoke();
        }

        /// <summary>
        /// Reads an already downloaded file by table name and stores it under configID in the
        /// module.
        /// </summary>
        private void LoadConfig<T>(string name, int configID) where T : ConfigItem
        {
            configModule.LoadConfigFromFile<T>(configModule.GetLocalFilePath(name), configID);
        }

        /// <summary>
        /// Asks the module directly and does not depend on the Configs cache. The returned sheet is
        /// dereferenced, so HasConfig can be used first when the id might be absent.
        /// </summary>
        public List<T> GetConfigs<T>(int configID) where T : AbstractTemplate
        {
            return configModule.GetSheet<T>(configID).ConfigItems;
        }

        /// <summary>
        /// Scans the cached sheets and returns the items of the first ConfigSheet&lt;T&gt; found in
        /// enumeration order. This is intended for element types that occupy a single sheet.
        /// </summary>
        public List<T> GetConfigs<T>() where T : AbstractTemplate
        {
            foreach (var sheet in configs.Values)
            {
                if (sheet is ConfigSheet<T> typedSheet)
                {
                    return typedSheet.ConfigItems;
                }
            }

            // Reached before any load has completed or when no sheet holds T.
            return null;
        }

        /// <summary>
        /// True when the module returns a sheet for this id and element type.
        /// </summary>
        public bool HasConfig<T>(int configID) where T : AbstractTemplate
        {
            return (configModule.GetSheet<T>(configID) != null);
        }
    }

    /// <summary>
    /// Adapts Newtonsoft.Json to the module's ISerializer. Only the string-based single-object
    /// calls are implemented, and Serialize writes indented JSON.
    /// </summary>
    public class NewtonsoftSerializer : ISerializer
    {
        /// <summary>
        /// Always reports false and ignores assignments.
        /// </summary>
        public bool UseDeserializeList { get => false; set { } }

        public string Serialize(object obj)
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(obj, Newtonsoft.Json.Formatting.Indented);
        }

        public T DeSerialize<T>(string text)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(text);
        }

        /// <summary>
        /// The list and stream overloads throw NotSupportedException when called.
        /// </summary>
        public List<T> DeSerializeList<T>(System.IO.Stream stream)
        {
            throw new NotSupportedException();
        }

        public List<T> DeSerializeList<T>(string text)
        {
            throw new NotSupportedException();
        }

        public T DeSerialize<T>(System.IO.Stream stream)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Summary record of one play session, with a list of periodic log snapshots.
    /// </summary>
    [Serializable]
    public class GameSessionData
    {
        public string PlayerId;
        public int TotalGameTime;
        public int ScenarioId;
        public Dictionary<string, int> MapSize;
        public string GameEndCondition;
        public string PlayerRegion;
        public List<GameSessionLogData> GameSessionLogDatas;
    }

    /// <summary>
    /// One snapshot within a session: money, population, building and upgrade counts, area use,
    /// question answers and points at that moment.
    /// </summary>
    [Serializable]
    public class GameSessionLogData
    {
        public Dictionary<string, float> BNEdatas;
        public int Money;
        public int Population;
        public List<int> BuildingAmounts;
        public int ResearchedTechnologiesAmount;
        public List<int> BuildingUpgradeAmounts;
        public int UsedArea;
        public int UnusedArea;
        public Dictionary<string, Dictionary<string, int>> QuestionAnswers;
        public int TotalPoints;
    }

    /// <summary>
    /// Static allow-lists; any id not listed is treated as disabled. List order has no effect,
    /// since each check is a linear Contains.
    /// </summary>
    public class EnabledFeatures
    {
        private static readonly List<int> _enabledBuildingIds = new List<int>
        {
            1,
            12,
            14,
            11,
            6,
            9,
            20,
            23,
            8,
            34,
            21,
            22,
            29,
            24,
            28,
            32,
            17,
            5,
            27,
            25,
            19,
            7,
            36,
            35,
            10,
            13,
            33,
            30,
            31,
            3,
            4,
            15,
            2,
            18,
            16,
        };

        private static readonly List<int> _enabledUpgradeIds = new List<int>
        {
            12,
            29,
            47,
            62,
            63,
            64,
            21,
            22,
            18,
            17,
            19,
            20,
            36,
            37,
            1,
            2,
            3,
            35,
            13,
            14,
            15,
            16,
            45,
            46,
            32,
            53,
            54,
            55,
            33,
            34,
            23,
            24,
            43,
            44,
            65,
            69,
            25,
            27,
        };

        private static readonly List<int> _enabledEducationProgramIds = new List<int>
        {
            1,
            2,
            3,
            13,
            14,
            15,
            16,
            17,
            18
        };

        /// <summary>
        /// Delegates to the id overload, so template must be non-null.
        /// </summary>
        public static bool IsBuildingEnabled(BuildingsTemplate template)
        {
            return IsBuildingEnabled(template.Id);
        }

        /// <summary>
        /// Example: id 12 appears in the list and returns true, while id 26 does not appear and
        /// returns false.
        /// </summary>
        public static bool IsBuildingEnabled(int id)
        {
            return _enabledBuildingIds.Contains(id);
        }

        public static bool IsUpgradeEnabled(UpgradesTemplate template)
        {
            return IsUpgradeEnabled(template.Id);
        }

        public static bool IsUpgradeEnabled(int id)
        {
            return _enabledUpgradeIds.Contains(id);
        }

        public static bool IsEducationProgramEnabled(EducationProgramTemplate template)
        {
            return IsEducationProgramEnabled(template.Id);
        }

        public static bool IsEducationProgramEnabled(int id)
        {
            return _enabledEducationProgramIds.Contains(id);
        }
    }
}
