/*
 * Collects gameplay statistics from a single scene-wide instance and hands them to the savegame. A
 * game-time event drives it: every 60 s of game time it opens a new statistics interval, and every
 * 300 s it appends a snapshot log. Other game code reports actions, buildings, upgrades and energy
 * changes through the public Add methods. Each of these writes into the current interval and does
 * nothing while that interval is null. On save, the interval list, session logs and question
 * answers are passed to the current savegame. When the game ends, a session summary is built and
 * serialized to JSON, and a coroutine can POST such a JSON string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Alvario.MyPlanetEarth.Configuration;
using UnityEngine.Networking;
using Newtonsoft.Json;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Console;
using Alvario.MyPlanetEarth.Grids;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interactables.Buildings.EnergyBuildings;
using Alvario.MyPlanetEarth.Interactables.Buildings.ProductionBuildings;
using Alvario.MyPlanetEarth.Interactables.Buildings.ResourceBuildings;
using Alvario.MyPlanetEarth.Interactables.Buildings.SocialBuildings;
using Alvario.MyPlanetEarth.Savegame;
using Alvario.MyPlanetEarth.Utility;
using Debug = UnityEngine.Debug;

namespace Alvario.MyPlanetEarth.Manager
{
    /*
     * Handles the gathering of statistics.
     */
    public class StatisticsManager : MonoBehaviour
    {
        /// <summary>
        /// Snapshot entries appended every gameSessionIntervalTime seconds of game time.
        /// </summary>
        [Header("Runtimevalues")]
        [SerializeField]
        List<GameSessionLogData> gameSessionLogs = new List<GameSessionLogData>();

        /// <summary>
        /// Entries are appended in time order, and the last one becomes currentStatisticsInterval.
        /// </summary>
        [SerializeField]
        List<StatisticsInterval> statisticsIntervals = new List<StatisticsInterval>();

        /// <summary>
        /// Target of every Add method. Null after game over, which turns those methods into no-ops.
        /// </summary>
        [SerializeField]
        StatisticsInterval currentStatisticsInterval;

        /// <summary>
        /// Kept as answer groups mapped to per-key integer counts, and written to each session log
        /// and the savegame.
        /// </summary>
        Dictionary<string, Dictionary<string, int>> questionAnswers;

        static StatisticsManager instance;

        /// <summary>
        /// Its parity tracks the power state: even means powered, odd means energyless.
        /// AddEnergyStatistic uses it to drop repeated reports of the same state.
        /// </summary>
        int energyChangesCount;

        // How often a game session statistic gets created [s]
        private const int gameSessionIntervalTime = 300;

        // How often a statistics interval gets created [s]
        private const int statisticsIntervalTime = 60;

        public static StatisticsManager Instance => instance;

        public List<GameSessionLogData> GameSessionLogs
        {
            get => gameSessionLogs;
            set => gameSessionLogs = value;
        }

        /// <summary>
        /// The setter repairs state after a list is assigned. An empty list gets one fresh
        /// interval, so Last() always has an element. The energy counter is then rebuilt from the
        /// stored entries.
        /// </summary>
        public List<StatisticsInterval> StatisticsIntervals
        {
            get => statisticsIntervals;
            set
            {
                statisticsIntervals = value;
                if (statisticsIntervals.Count == 0)
                {
                    StartNewStatisticsInterval();
                }

                currentStatisticsInterval = statisticsIntervals.Last();
                SetEnergyChangesCount();
            }
        }

        public Dictionary<string, Dictionary<string, int>> QuestionAnswers
        {
            get => questionAnswers;
            set => questionAnswers = value;
        }

        public static int StatisticsIntervalTime => statisticsIntervalTime;

        /// <summary>
        /// Only the first instance sets the singleton and subscribes to the save and game-time
        /// events. Later instances stay inactive.
        /// </summary>
        void Start()
        {
            if (StatisticsManager.instance == null)
            {
                instance = this;
                questionAnswers = new Dictionary<string, Dictionary<string, int>>();
                SavegameManager.Instance.OnSave += Instance_OnSave;
                GameManager.Instance.OnTotalGameTimeChanged += Instance_OnTotalGameTimeChanged;
            }
        }

        void OnDestroy()
        {
            instance = null;
            SavegameManager.Instance.OnSave -= Instance_OnSave;
            GameManager.Instance.OnTotalGameTimeChanged -= Instance_OnTotalGameTimeChanged;
        }

        /*
         * Is invoked when the game is over
         */
        void Instance_OnGameOver()
        {
            // A closing interval is added first, and then the current one is cleared so later
            // statistic calls are ignored.
            StartNewStatisticsInterval();
            currentStatisticsInterval = null;

            // The summary bundles every session log gathered so far with the scenario, map size
            // and end condition.
            GameSessionData gameSessionData = new GameSessionData()
            {
                PlayerId = SystemInfo.deviceUniqueIdentifier,
                TotalGameTime = GameManager.Instance.TotalGameTime,
                ScenarioId = GameManager.Instance.CurrentScenario.Id,
                MapSize = new Dictionary<string, int>
                {
                    { "x", BaseGrid.Instance.GridSize.x },
                    { "y", BaseGrid.Instance.GridSize.y }
                },
                GameEndCondition = GameOverManager.Instance.GameOverCondition.ToString(),
                PlayerRegion = "",
                GameSessionLogDatas = gameSessionLogs
            };

            string json = JsonConvert.SerializeObject(gameSessionData);
        }

        /// <summary>
        /// Coroutine: it sends the JSON as a raw UTF-8 POST body with a JSON content type, then
        /// logs either the error or the response status code.
        /// </summary>
        IEnumerator SendDataToUniversity(string json)
        {
            UnityWebRequest request = new UnityWebRequest("http://203.0.113.10:5000/scores", "POST");
            request.uploadHandler = new UploadHandlerRaw(System.Text.Encoding.UTF8.GetBytes(json));
            request.SetRequestHeader("Content-Type", "application/json");

            // Senden der Anfrage
            yield return request.SendWebRequest();

            if (request.error != null)
            {
                Debug.Log("Error: " + request.error);
            }
            else
            {
                // Anfrage war erfolgreich
                Debug.Log("All OK");
                Debug.Log("Status Code: " + request.responseCode);
            }
        }

        /// <summary>
        /// The argument is total game time in seconds. Both checks skip 0. At a multiple of 300,
        /// such as 600, both the session log and the new interval run in the same call.
        /// </summary>
        void Instance_OnTotalGameTimeChanged(int obj)
        {
            if (obj % gameSessionIntervalTime == 0 && obj != 0)
            {
                // Buildings are grouped by type into energy, resource-or-production, houses and
                // social. The four counts and averages below keep this order.
                List<Building> energyBuildings = BuildingManager.Instance.GetBuildings()
                    .Where(x => x is EnergyBuilding).ToList();
                List<Building> productionBuildings = BuildingManager.Instance.GetBuildings()
                    .Where(x => x is ResourceBuilding or ProductionBuilding).ToList();
                List<Building> houses = BuildingManager.Instance.GetBuildings().Where(x => x is House).ToList();
                List<Building> socialBuildings = BuildingManager.Instance.GetBuildings().Where(x => x is SocialBuilding)
                    .ToList();

                // Averages use integer division, so a group with 5 upgrades over 2 buildings
                // records 2. Empty groups record 0 instead of dividing by zero.
                gameSessionLogs.Add(new GameSessionLogData()
                {
                    QuestionAnswers = questionAnswers,
                    BNEdatas = new Dictionary<string, float>
                    {
                        { "Social", GameManager.Instance.Social },
                        { "Ecology", GameManager.Instance.Ecology },
                        { "Economy", GameManager.Instance.Economy }
                    },
                    Money = GameManager.Instance.Money,
                    Population = GameManager.Instance.GameValues.Population.GetValue(),
                    BuildingAmounts = new List<int>
                    {
                        energyBuildings.Count,
                        productionBuildings.Count,
                        houses.Count,
                        socialBuildings.Count
                    },
                    BuildingUpgradeAmounts = new List<int>
                    {
                        energyBuildings.Any()
                            ? energyBuildings.Sum(x => x.UpgradeState.GetUpgradeCount()) / energyBuildings.Count
                            : 0,
                        productionBuildings.Any()
                            ? productionBuildings.Sum(x => x.UpgradeState.GetUpgradeCount()) /
                              productionBuildings.Count
                            : 0,
                        houses.Any() ? houses.Sum(x => x.UpgradeState.GetUpgradeCount()) / houses.Count : 0,
                        socialBuildings.Any()
                            ? socialBuildings.Sum(x => x.UpgradeState.GetUpgradeCount()) / socialBuildings.Count
                            : 0,
                    },
                    ResearchedTechnologiesAmount = GameManager.Instance.TechnologyUpgrades.GetUnlockedTechnologyCount(),
                    UnusedArea = GameManager.Instance.GameValues.FreeSpace.GetValue(),
                    UsedArea = GameManager.Instance.BNEImpacts.BuiltSpace,
                    TotalPoints = GameManager.Instance.TotalGameTime * 100
                });
            }

            // New intervals open only while the game is still running, so none are added after
            // game over through this path.
            if (obj % StatisticsIntervalTime == 0 && obj != 0 &&
                GameOverManager.Instance.StateOfGame == GameOverManager.GameState.OnGoing)
            {
                StartNewStatisticsInterval();
                currentStatisticsInterval = statisticsIntervals.Last();
            }
        }

        /// <summary>
        /// Each interval starts with the current three scores and empty collections. The caller
        /// must point currentStatisticsInterval at it where needed.
        /// </summary>
        void StartNewStatisticsInterval()
        {
            statisticsIntervals.Add(new StatisticsInterval
            {
                Ecology = GameManager.Instance.Ecology,
                Social = GameManager.Instance.Social,
                Economy = GameManager.Instance.Economy,
                Actions = new Dictionary<string, ActionStatistic>(),
                Buildings = new List<BuildingStatistic>(),
                Upgrades = new List<UpgradeStatistic>(),
                Energies = new List<EnergyStatistic>()
            });
        }

        /// <summary>
        /// This rebuilds the parity after loading, by counting every energy entry stored across all
        /// intervals.
        /// </summary>
        void SetEnergyChangesCount()
        {
            energyChangesCount = statisticsIntervals.Sum(x => x.Energies.Count);
        }

        /// <summary>
        /// Actions are keyed by the name of the calling method, read from the stack frame one above
        /// this one. The first call stores the impacts, and later calls from the same method only
        /// raise Amount.
        /// </summary>
        public void AddActionStatistic(float ecologyImpact, float socialImpact, float economyImpact)
        {
            var functionName = new StackTrace().GetFrame(1).GetMethod().Name;

            if (currentStatisticsInterval?.Actions.ContainsKey(functionName) ?? false)
            {
                currentStatisticsInterval.Actions[functionName].Amount++;
            }
            else
            {
                currentStatisticsInterval?.Actions.Add(functionName,
                    new ActionStatistic
                    {
                        Ecology = ecologyImpact,
                        Social = socialImpact,
                        Economy = economyImpact
                    });
            }
        }

        /// <summary>
        /// Impacts come from the upgraded building values scaled by 60. Demolition negates them, so
        /// an ecology impact of 0.5 gives 30 when built and -30 when removed.
        /// </summary>
        public void AddBuildingStatistic(Building building, bool built)
        {
            var gamemanager = GameManager.Instance;
            var builtFactor = (built ? 1 : -1);

            currentStatisticsInterval?.Buildings.Add(new BuildingStatistic
            {
                Ecology = 60 * BuildingsTemplate.GetUpgradedImpactEcology(building) * builtFactor,
                Social = 60 * BuildingsTemplate.GetUpgradedImpactSocial(building) * builtFactor,
                Economy = 60 * BuildingsTemplate.GetUpgradedImpactEconomy(building) * builtFactor,
                Name = building.Template.Name,
                Built = built
            });
        }

        /// <summary>
        /// Each score's change comes from the upgrade's effect on the matching base impact of the
        /// building template, scaled by 60.
        /// </summary>
        public void AddUpgradeStatistic(UpgradesTemplate upgrade, BuildingsTemplate building)
        {
            var gamemanager = GameManager.Instance;
            currentStatisticsInterval?.Upgrades.Add(new UpgradeStatistic
            {
                Ecology = 60 * UpgradeImpacts(upgrade, building.ImpactEcology, "ImpactEcology"),
                Social = 60 * UpgradeImpacts(upgrade, building.ImpactSocial, "ImpactSocial"),
                Economy = 60 * UpgradeImpacts(upgrade, building.ImpactEconomy, "ImpactEconomy"),
                Name = upgrade.Name
            });
        }

        /// <summary>
        /// The three target slots are checked in order, and the first one whose target equals the
        /// impact name decides. If no slot matches, the result is 0.
        /// </summary>
        float UpgradeImpacts(UpgradesTemplate upgrade, float buildingBNEImpact, string BNEImpact)
        {
            if (upgrade.Target1 == BNEImpact)
            {
                return UpgradeImpactActions(upgrade.Action1, upgrade.Value1, buildingBNEImpact);
            }

            if (upgrade.Target2 == BNEImpact)
            {
                return UpgradeImpactActions(upgrade.Action2, upgrade.Value2, buildingBNEImpact);
            }

            if (upgrade.Target3 == BNEImpact)
            {
                return UpgradeImpactActions(upgrade.Action3, upgrade.Value3, buildingBNEImpact);
            }

            return 0;
        }

        /// <summary>
        /// For Multiplier the result is the part of the impact added by the multiplier: impact 10
        /// with value 2 gives 10 - 10/2 = 5. Reduce and Increase give the value with a sign, and
        /// unknown actions give 0.
        /// </summary>
        float UpgradeImpactActions(string action, float value, float buildingBNEImpact)
        {
            switch (action)
            {
                case "Multiplier":
                    return buildingBNEImpact - buildingBNEImpact / value;
                case "Reduce":
                    return -value;
                case "Increase":
                    return value;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// A value of 0 means power was lost, and any other value means it is back. Reports that do
        /// not change the state implied by the counter's parity are ignored.
        /// </summary>
        public void AddEnergyStatistic(int value)
        {
            if ((energyChangesCount % 2 == 0 && value != 0) || (energyChangesCount % 2 == 1 && value == 0))
            {
                return;
            }

            energyChangesCount++;
            
            // A toggle within 3 seconds of the previous entry removes that entry instead of adding
            // one. For example, an entry at 100 s followed by a change at 102 s cancels it out,
            // while a change at 103 s is recorded.
            if (currentStatisticsInterval?.Energies.Count > 0 &&
                currentStatisticsInterval.Energies.Last().Time > GameManager.Instance.TotalGameTime - 3)
            {
                currentStatisticsInterval.Energies.Remove(currentStatisticsInterval.Energies.Last());
            }
            else
            {
                // After the increment, an odd count means the new state is energyless.
                currentStatisticsInterval?.Energies.Add(new EnergyStatistic
                {
                    Time = GameManager.Instance.TotalGameTime,
                    Energyless = energyChangesCount % 2 == 1
                });
            }
        }

        /// <summary>
        /// The event argument is not used; the lists are attached to whichever savegame
        /// SavegameManager holds. Without one, nothing is stored.
        /// </summary>
        void Instance_OnSave(Savegame.Savegame obj)
        {
            var savegameManager = SavegameManager.Instance;
            if (savegameManager.CurrentSavegame != null)
            {
                savegameManager.CurrentSavegame.StatisticsIntervals = statisticsIntervals;
                savegameManager.CurrentSavegame.GameSessionLogDatas = gameSessionLogs;
                savegameManager.CurrentSavegame.QuestionAnswers = questionAnswers;
            }
        }
    }
}
