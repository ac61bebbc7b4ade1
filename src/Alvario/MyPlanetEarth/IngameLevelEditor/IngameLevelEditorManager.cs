/*
 * Drives the in-game level editor as a scene-wide singleton. It loads the editor level, then, on
 * the level manager's finished-loading event, puts the game into a paused editing state with
 * saving turned off, a fresh scenario id and a grid edit context. That one context is shared by
 * the brush, the grid display and the HUD, and it is rebuilt whenever a loaded scenario finishes
 * building. Resources are placed by hand or scattered over free land cells. Grass positions are
 * kept in a set for the savegame. Scenarios are exported to a local JSON file or uploaded through
 * the config API along with the scenario id lookup table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Unity.Mathematics;
using JaldaVex;
using Alvario.Extensions;
using Alvario.MyPlanetEarth.API;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Environment.World;
using Alvario.MyPlanetEarth.Grids;
using Alvario.MyPlanetEarth.Grids.Cells;
using Alvario.MyPlanetEarth.Input;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interface.GUI;
using Alvario.MyPlanetEarth.Interface.Popups;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Savegame;
using UnityEngine;

namespace Alvario.MyPlanetEarth.IngameLevelEditor
{
    public class IngameLevelEditorManager : MonoBehaviour
    {
        /// <summary>
        /// Set once in Awake; a second instance throws instead of replacing it.
        /// </summary>
        private static IngameLevelEditorManager instance;
        public static IngameLevelEditorManager Instance => instance;

        [SerializeField] private GameObject forestPrefab;
        [SerializeField] private GameObject stonePrefab;

        private bool inEditor;

        public bool InEditor
        {
            get => inEditor;
            set => inEditor = value;
        }

        private ScenariosTemplate scenarioData;

        public ScenariosTemplate ScenarioData
        {
            get => scenarioData;
            set => scenarioData = value;
        }

        /// <summary>
        /// Grass cell positions painted in the editor; copied into the savegame by SetGrassSaveData
        /// and replaced from the savegame when a scenario is loaded.
        /// </summary>
        private HashSet<Vector2Int> _grassPatches = new();
        private ScenariosTemplate importedScenario;
        private LevelEditorBrush _brush;

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
                instance.inEditor = true;
                instance.scenarioData = new ScenariosTemplate();
            }
            else
            {
                throw new DuplicateSingletonException();
            }
        }

        /// <summary>
        /// Opens the editor level only when no scenario is current yet, so a scenario that is
        /// already running is left untouched.
        /// </summary>
        public void LoadSceneSelection()
        {
            if (GameManager.Instance.CurrentScenario != null)
            {
                return;
            }

            Instance.LoadSceneForEditor();
        }

        public void LoadSceneForEditor()
        {
            SavegameManager.Instance.UnloadSaveGame();
            // Subscribes before starting the load so that SetupEditorMode runs once the level is
            // ready; SetupEditorMode removes itself again, so later level loads do not re-enter
            // editor setup.
            LevelManager.Instance.OnFinishedLoading += SetupEditorMode;
            scenarioData = new ScenariosTemplate();
            GameManager.Instance.CurrentScenario = scenarioData;
            // The level id 2 and the string "2" passed to the level load refer to the same level,
            // and imports are later checked against this LevelId.
            scenarioData.LevelId = 2;
            LevelManager.Instance.LoadIngameLevelEditorLevel("2");
            inEditor = true;
        }

        /// <summary>
        /// Built from the default grid plus the current scenario. It is passed to the brush, grid
        /// display, HUD and default-grid save, and is replaced in OnScenarioBuilt.
        /// </summary>
        private GridEditContext _gridEditContext;

        private void SetupEditorMode(ScenariosTemplate scenariosTemplate, bool newGame)
        {
            LevelManager.Instance.OnFinishedLoading -= SetupEditorMode;
            ResourceManager.Instance.LoadRessource<GameObject>("Interface/IngameLevelEditorCanvas.prefab").OnDone +=
                x => { Instantiate(x.Asset); };
            // Moves the scenario id past every configured id. Whenever an id is at or above the
            // current one, the current id becomes that id plus one, and it only ever grows. With
            // ids 3, 7, 5 and a start of 0 it goes to 4, then 8, and 5 is skipped.
            foreach (var template in ScenarioIdsTemplate.GetConfigs())
            {
                if (template.Id >= ScenarioData.Id)
                {
                    scenarioData.Id = template.Id + 1;
                }
            }

            SavegameManager.Instance.AllowSave = false;
            ProcessManager.Instance.Pause();
            GameManager.Instance.TotalGameTime = 0;
            // The editor gets a large fixed balance so building is not limited; ExportScenario
            // replaces it with the scenario's start money.
            GameManager.Instance.Money = 1000000;
            _gridEditContext = new GridEditContext(DefaultGridManager.LoadDefaultGrid(), ScenarioData);
            BaseGrid.Instance.UpdateGrid();
        }

        public void SpawnNewStoneResource()
        {
            // Does nothing while a placement is already in navigation mode, so only one placeable
            // is carried at a time.
            if (InputModeManager.Instance.CurrentInputMode is NavigationInputMode)
            {
                return;
            }

            Placeable placeable = Instantiate(stonePrefab).GetComponent<Placeable>();
            placeable.Setup();
            InputModeManager.Instance.StartNavigationMode(placeable);
        }

        public void SpawnNewForestResource()
        {
            if (InputModeManager.Instance.CurrentInputMode is NavigationInputMode)
            {
                return;
            }

            Placeable placeable = Instantiate(forestPrefab).GetComponent<Placeable>();
            placeable.Setup();
            InputModeManager.Instance.StartNavigationMode(placeable);
        }

        public MapResource CreateForestResource()
        {
            return Instantiate(forestPrefab).GetComponent<MapResource>();
        }

        public MapResource CreateStoneResource()
        {
            return Instantiate(stonePrefab).GetComponent<MapResource>();
        }

        public void SpawnRandomTrees()
        {
            List<BaseCell> freeCells = BaseGrid.Instance.GetFreeLandCells();
            freeCells.Shuffle();
            // Clamp takes at most 100 cells, or every free cell when there are fewer. Only the
            // single cell is checked, not a larger footprint.
            List<BaseCell> cellsToTree = freeCells.GetRange(0, Mathf.Clamp(100, 0, freeCells.Count));
            foreach (BaseCell cell in cellsToTree)
            {
                GameObject newTreeResource = Instantiate(forestPrefab);
                newTreeResource.transform.position = cell.WorldPosition;
                newTreeResource.GetComponent<MapResource>().Setup();
                newTreeResource.GetComponent<MapResource>().Settle(cell);
            }
        }

        public void SpawnRandomStones()
        {
            List<BaseCell> cellsWithoutPlaceable = new();
            List<BaseCell> freeLandCells = BaseGrid.Instance.GetFreeLandCells();
            foreach (BaseCell cell in freeLandCells)
            {
                // A cell qualifies only if the stone's whole GridSize area around it is land and
                // holds no placeable. The candidates are collected before any stone is placed.
                List<BaseCell> cellsInArea =
                    cell.GetCellsInArea(stonePrefab.GetComponent<MapResource>().GridSize).ToList();

                int occupiedCells = cellsInArea
                    .Where(x => x.Placeable != null || x.CellLayer != CellLayerType.LAND)
                    .Count();
                if (occupiedCells == 0)
                {
                    cellsWithoutPlaceable.Add(cell);
                }
            }

            cellsWithoutPlaceable.Shuffle();
            List<BaseCell> cellsToStone =
                cellsWithoutPlaceable.GetRange(0, Mathf.Clamp(20, 0, cellsWithoutPlaceable.Count));
            foreach (BaseCell cell in cellsToStone)
            {
                GameObject newTreeResource = Instantiate(stonePrefab);
                newTreeResource.transform.position = cell.WorldPosition;
                newTreeResource.GetComponent<MapResource>().Setup();
                newTreeResource.GetComponent<MapResource>().Settle(cell);
            }
        }

        public void ToggleBrush()
        {
            if (_brush != null)
            {
                CloseBrush();
                return;
            }

            // The brush prefab loads asynchronously. The check inside the callback stops a second
            // brush from being created when the toggle is pressed again before the first load
            // finishes.
            LevelEditorBrush.LoadResource().OnDone += x =>
            {
                if (_brush != null)
                {
                    return;
                }

                _brush = Instantiate(x.Asset).GetComponent<LevelEditorBrush>();
                _brush.Setup(_gridEditContext);
                IngameLevelEditorHUD.Instance.ShowBrushInfo(true);
            };
        }

        public void CloseBrush()
        {
            if (_brush == null)
            {
                return;
            }

            Destroy(_brush.gameObject);
            _brush = null;
            // Hides the edit grid and refreshes the grid so that no brush overlay stays on screen
            // after the brush is closed.
            BaseGrid.Instance.GridDisplay.HideGrid();
            BaseGrid.Instance.UpdateGrid();
            IngameLevelEditorHUD.Instance.ShowBrushInfo(false);
        }

        public void AddGrass(Vector2Int position)
        {
            if (_grassPatches.Contains(position))
            {
                return;
            }

            _grassPatches.Add(position);
        }

        public void RemoveGrass(int2 position)
        {
            // The brush side uses int2, while the set stores Vector2Int, so the value is converted
            // before removal.
            Vector2Int v = new(position.x, position.y);
            _grassPatches.Remove(v);
        }

        public void SetGrassSaveData(Savegame.Savegame savegame)
        {
            // Writes a new list rather than the set itself, so later edits do not change the saved
            // data.
            savegame.GrassPatchSavedata = new List<Vector2Int>(_grassPatches);
        }

        public void ShowEditGrid()
        {
            BaseGrid.Instance.GridDisplay.ShowGrid(_gridEditContext);
        }

        public void SaveDefaultGrid()
        {
            DefaultGridManager.SaveDefaultGrid(_gridEditContext);
        }

        public System.Action OnStartedUploadingScenario;
        public System.Action OnFinishedUploadingScenario;

        /// <summary>
        /// Takes an editor snapshot, then overwrites the money and the three stats with the
        /// scenario's start values, so players do not inherit the editor's balance.
        /// </summary>
        public void ExportScenario(bool publish)
        {
            ScenarioData.Savegame = SavegameManager.Instance.EditorSave();
            ScenarioData.Savegame.GameStatsSaveData.Money = ScenarioData.StartMoney;
            ScenarioData.Savegame.GameStatsSaveData.Ecology = ScenarioData.StartEcology;
            ScenarioData.Savegame.GameStatsSaveData.Economy = ScenarioData.StartEconomy;
            ScenarioData.Savegame.GameStatsSaveData.Social = ScenarioData.StartSocial;
            StartCoroutine(UploadScenario(ScenarioData, publish));
        }

        public void ExportLocalScenario()
        {
            ScenarioData.Savegame = SavegameManager.Instance.EditorSave();

            string filePath = SFB.StandaloneFileBrowser.SaveFilePanel("Save File", "", "CustomScenarioSave", "json");
            if (!string.IsNullOrEmpty(filePath))
            {
                ScenarioData.Savegame.GameStatsSaveData.Money = ScenarioData.StartMoney;
                string scenarioJson = JsonConvert.SerializeObject(ScenarioData, Formatting.Indented);
                using StreamWriter writer = File.CreateText(filePath);
                writer.Write(scenarioJson);
            }
        }

        /// <summary>
        /// Wraps the scenario as a config row whose ScenarioJsonFile holds the whole template as
        /// JSON. The row is posted to its per-id table first, and the ScenarioIds lookup is updated
        /// afterwards; the started and finished events bracket both requests.
        /// </summary>
        public IEnumerator UploadScenario(ScenariosTemplate levelTemplate, bool publish)
        {
            ScenariosJsonTemplate template = new()
            {
                Id = levelTemplate.Id,
                Name = levelTemplate.ScenarioName,
                LevelID = levelTemplate.LevelId,
                Published = publish,
                CategoryID = levelTemplate.CategoryID,
                ScenarioJsonFile = JsonConvert.SerializeObject(levelTemplate)
            };

            OnStartedUploadingScenario?.Invoke();
            List<ScenariosJsonTemplate> templates = new() { template };
            yield return ConfigAPI.PostConfig(templates, ConfigAPI.GetScenarioTableName(template.Id));
            yield return UpdateScenarioLookUpTable(levelTemplate);
            OnFinishedUploadingScenario?.Invoke();
        }

        /// <summary>
        /// Re-posts the full list of known ids with this scenario's id added, since the lookup
        /// table is sent as a whole.
        /// </summary>
        private IEnumerator UpdateScenarioLookUpTable(ScenariosTemplate levelTemplate)
        {
            ScenarioIdsTemplate template = new() { Id = levelTemplate.Id };
            List<ScenarioIdsTemplate> scenarioIds = ScenarioIdsTemplate.GetConfigs();
            AddScenarioId(scenarioIds, template);
            yield return ConfigAPI.PostConfig(scenarioIds, "ScenarioIds");
        }

        /// <summary>
        /// Leaves the list unchanged if the id is already present, so uploading the same scenario
        /// again does not duplicate its id.
        /// </summary>
        private void AddScenarioId(List<ScenarioIdsTemplate> scenarioIds, ScenarioIdsTemplate template)
        {
            foreach (ScenarioIdsTemplate idTemplate in scenarioIds)
            {
                if (template.Id == idTemplate.Id)
                {
                    return;
                }
            }

            scenarioIds.Add(template);
        }

        public IEnumerator DeleteScenario(List<ScenariosJsonTemplate> levelTemplate)
        {
            yield return null;
        }

        public void BuildScenario(ScenariosJsonTemplate scenario)
        {
            LoadScenario(JsonConvert.DeserializeObject<ScenariosTemplate>(scenario.ScenarioJsonFile));
        }

        /// <summary>
        /// Before the savegame data is loaded, every placeable is deleted, vehicles and buildings
        /// are reset, and trash and grass are cleared. This keeps loaded objects from stacking on
        /// the editor's current ones. OnScenarioBuilt finishes the setup when loading completes.
        /// </summary>
        private void LoadScenario(ScenariosTemplate template)
        {
            ScenarioData = template;
            if (ScenarioData.Savegame != null)
            {
                foreach (Placeable placeable in FindObjectsOfType<Placeable>())
                {
                    placeable.Delete();
                }

                VehicleManager.Instance.Stop();
                BuildingManager.Instance.Reset();
                BaseGrid.Instance.WorldTrash.ClearContainer();
                BaseGrid.Instance.GridDecoration.ClearGrass();
                BaseGrid.Instance.GridResources.RecomputeMapResources();

                ScenarioData.Savegame.LoadData();
                ScenarioData.Savegame.OnLoadingFinished += OnScenarioBuilt;
                VehicleManager.Instance.Setup();
            }

            GameManager.Instance.CurrentScenario = ScenarioData;
            GameManager.Instance.TotalGameTime = 0;
            GameManager.Instance.Money = 1000000;
            // The grass set is rebuilt from the scenario's savegame, so painted grass matches the
            // loaded scenario.
            _grassPatches = new HashSet<Vector2Int>(ScenarioData.Savegame.GrassPatchSavedata);
        }

        public void LocalImportScenario()
        {
            // Multi-select is off, and an empty result means the dialog was cancelled.
            var path = SFB.StandaloneFileBrowser.OpenFilePanel("Load Scenario", "", "json", false);
            if (path.Length != 0)
            {
                importedScenario =
                    JsonConvert.DeserializeObject<ScenariosTemplate>(File.ReadAllText(
                        string.Join(Path.DirectorySeparatorChar.ToString(), path)));
            }
            else
            {
                return;
            }

            // A scenario made for a different level is refused with a popup and discarded, because
            // its savegame would not fit the loaded map.
            if (importedScenario.LevelId != scenarioData.LevelId)
            {
                PopupManager.Instance.ShowPopup<InfoPopup>(TranslationManager.Instance.GetTranslation("NonMatchingLevelSelected"));
                importedScenario = null;
                return;
            }

            LoadScenario(importedScenario);
        }

        public bool CurrentScenarioExistsInConfig()
        {
            return ScenariosJsonTemplate.GetConfigs().Where(x => x.Id == ScenarioData.Id).Count() > 0;
        }

        /// <summary>
        /// Unsubscribes first so that the handler runs once per load. It then rebuilds the edit
        /// context for the new scenario and hands it to the HUD and any open brush, so they do not
        /// keep editing the old context.
        /// </summary>
        private void OnScenarioBuilt()
        {
            ScenarioData.Savegame.OnLoadingFinished -= OnScenarioBuilt;
            BaseGrid.Instance.GridDecoration.UpdateGrassShapes();
            _gridEditContext = new GridEditContext(DefaultGridManager.LoadDefaultGrid(), ScenarioData);
            BaseGrid.Instance.UpdateGrid();
            IngameLevelEditorHUD.Instance.OnCellsChanged(_gridEditContext);
            if (_brush != null)
            {
                _brush.Setup(_gridEditContext);
            }
        }
    }
}
