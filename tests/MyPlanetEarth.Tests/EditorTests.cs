/*
 * Drives the in-game level editor through a GamePlayer the way a user would: clicks, typed text
 * and mouse events, followed by checks on the editor's scenario data, the grid and the files the
 * editor writes. Every test runs its body through Isolated.Run, so each one starts the game fresh.
 * OpenEditor brings the editor up and waits for it to be ready. Import replays the local import
 * dialog. CopyConfigs gives a run a writable config folder, which the publish tests need because
 * publishing writes a scenario file into it and reloads the config.
 */
using System.IO;
using System.Linq;
using Alvario.MyPlanetEarth.Configuration;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Grids;
using Alvario.MyPlanetEarth.Grids.Cells;
using Alvario.MyPlanetEarth.IngameLevelEditor;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interface.GUI;
using Alvario.MyPlanetEarth.Interface.Popups;
using Alvario.MyPlanetEarth.Manager;
using MyPlanetEarth.Player;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace MyPlanetEarth.Tests
{
    public class EditorTests
    {
        /// <summary>
        /// Paints one cell with the brush, spawns stones, edits the scenario settings and saves the
        /// default grid, checking the result of each step before the next.
        /// </summary>
        [Fact]
        public void EditorPaintsBarrenLandPlacesStonesEditsSettingsAndSavesTheDefaultGrid() => Isolated.Run(() =>
        {
            using GamePlayer player = OpenEditor();
            // Keeps the editor's scenario object so later checks see the cells the brush adds to
            // it.
            ScenariosTemplate scenario = IngameLevelEditorManager.Instance.ScenarioData;

            Assert.True(player.Click("brushButton"));
            // A press and release at the centre of a 1920×1080 screen paint exactly one cell, so
            // the scenario is expected to hold a single painted cell.
            player.Run("mouse 960 540 down");
            player.Run("mouse 960 540 up");
            CellPropertyInfo painted = Assert.Single(scenario.GridSettings.cells);
            Assert.Equal(CellPropertyType.BARREN, painted.propertyType);
            // The HUD counter text for painted cells reads 1 after one stroke.
            Assert.Contains("Salzstollen-Zellen: 1", player.Screen());
            // The grid cell itself is checked only after the brush is toggled off again.
            Assert.True(player.Click("brushButton"));
            BaseCell cell = BaseGrid.Instance.GetCell(painted.gridPosition);
            Assert.Equal(CellLayerType.LAND, cell.CellLayer);
            Assert.Equal(CellPropertyType.BARREN, cell.CellProperty);

            Assert.True(player.Click("spawnRandomStonesButton"));
            // One press of the stone button is expected to place exactly 20 stone resources on the
            // grid.
            Assert.Equal(20, BaseGrid.Instance.GridResources.GetMapResources(MapResourceType.STONE).Count);

            Assert.True(player.Click("openScenarioSettingsPopupButton"));
            // Gives the settings popup half a second to open before its fields are clicked.
            player.Wait(0.5f);
            Assert.True(player.Click("ScenarioName/_inputField"));
            // Typed text is appended to the field's current text, so the name becomes
            // "ScenarioName Two".
            player.Type(" Two");
            Assert.True(player.Click("StartMoney/_inputField"));
            // Appending works the same way here: a start money field showing 1000 followed by a
            // typed 5 becomes 10005.
            player.Type("5");
            Assert.True(player.Click("applyButton"));
            Assert.Equal("ScenarioName Two", IngameLevelEditorManager.Instance.ScenarioData.ScenarioName);
            Assert.Equal(10005, IngameLevelEditorManager.Instance.ScenarioData.StartMoney);

            Assert.True(player.Click("saveDefaultGridButton"));
            DefaultGrid saved = JsonConvert.DeserializeObject<DefaultGrid>(File.ReadAllText(Path.Combine(Application.persistentDataPath, "DefaultGrid", "defaultGrid.json")));
            // The saved default grid holds one entry for each cell that is not FORBIDDEN, so
            // forbidden cells are left out of the file.
            Assert.Equal(BaseGrid.Instance.Cells.Values.Count(c => c.CellLayer != CellLayerType.FORBIDDEN), saved.cells.Count);
        });

        /// <summary>
        /// Round-trips a scenario through a local file, refuses a file from another level, then
        /// publishes the scenario to the config server.
        /// </summary>
        [Fact]
        public void ScenarioExportedToAFileImportsBackAWrongLevelIsRefusedAndPublishReachesTheConfigServer() => Isolated.Run(() =>
        {
            // Publishing writes into this folder, so it must be writable.
            string configs = CopyConfigs();
            using GamePlayer player = OpenEditor(new GamePlayer(TextWriter.Null) { ConfigsDir = configs });
            GridResources resources = BaseGrid.Instance.GridResources;

            Assert.True(player.Click("spawnRandomForestsButton"));
            string file = Path.Combine(Application.persistentDataPath, "island.json");
            // The file command sets the path that the next file dialog returns, so the export
            // writes to island.json.
            player.Run("file " + file);
            Assert.True(player.Click("localExportScenarioButton"));
            // Stones added after the export are not in the file, which lets the import below be
            // told apart from the current state.
            Assert.True(player.Click("spawnRandomStonesButton"));
            Assert.Equal(20, resources.GetMapResources(MapResourceType.STONE).Count);

            // The import replaces the grid's resources: the stones spawned after export disappear
            // and the 100 wood resources from the exported forests come back.
            Import(player, file);
            Assert.Empty(resources.GetMapResources(MapResourceType.STONE));
            Assert.Equal(100, resources.GetMapResources(MapResourceType.WOOD).Count);

            string otherLevel = Path.Combine(Application.persistentDataPath, "other.json");
            // Rewrites only the LevelId from 2 to 6, which makes a file that is otherwise valid
            // but belongs to a different level.
            File.WriteAllText(otherLevel, File.ReadAllText(file).Replace("\"LevelId\": 2,", "\"LevelId\": 6,"));
            Assert.True(player.Click("spawnRandomStonesButton"));
            Import(player, otherLevel);
            // The wrong-level file is refused with an InfoPopup, and the 20 stones spawned just
            // before stay in place because nothing was imported.
            Assert.NotNull(Object.FindObjectOfType<InfoPopup>());
            Assert.Equal(20, resources.GetMapResources(MapResourceType.STONE).Count);

            Assert.True(player.Click("openScenarioSettingsPopupButton"));
            player.Wait(0.5f);
            Assert.True(player.Click("ScenarioName/_inputField"));
            player.Type(" Grün");
            Assert.True(player.Click("applyButton"));
            // The id is read before publishing because it names the config file written below.
            int id = IngameLevelEditorManager.Instance.ScenarioData.Id;
            Assert.True(player.Click("publishScenarioButton"));
            player.Wait(0.5f);
            Assert.True(player.Click("acceptButton"));
            // Publishing reloads the config asynchronously, so the test polls for up to 10 seconds
            // until the config is loaded and contains this scenario.
            Assert.True(player.WaitUntil(() => Config.Instance.IsLoaded && IngameLevelEditorManager.Instance.CurrentScenarioExistsInConfig(), 10f));
            Assert.True(File.Exists(Path.Combine(configs, "scenario_" + id + ".json")));
            // The published config entry must carry the Published flag and the name edited just
            // before publishing.
            Assert.True(ScenariosJsonTemplate.GetConfigs().Single(s => s.Id == id).Published);
            Assert.Equal("ScenarioName Grün", ScenariosJsonTemplate.GetConfigs().Single(s => s.Id == id).Name);
        });

        /// <summary>
        /// The brush is opened before an import and left open; painting afterwards must go into the
        /// imported scenario's data.
        /// </summary>
        [Fact]
        public void TheBrushLeftOpenWhileImportingPaintsTheImportedScenario() => Isolated.Run(() =>
        {
            using GamePlayer player = OpenEditor();
            string file = Path.Combine(Application.persistentDataPath, "island.json");
            player.Run("file " + file);
            // The export happens before any painting, so the imported scenario has no painted
            // cells and a single stroke afterwards yields exactly one.
            Assert.True(player.Click("localExportScenarioButton"));
            Assert.True(player.Click("brushButton"));
            player.Wait(0.5f);
            Import(player, file);

            player.Run("mouse 960 540 down");
            player.Run("mouse 960 540 up");
            CellPropertyInfo painted = Assert.Single(IngameLevelEditorManager.Instance.ScenarioData.GridSettings.cells);
            Assert.Contains("Salzstollen-Zellen: 1", player.Screen());
            Assert.True(player.Click("brushButton"));
            // The cell painted after the import is BARREN on the grid once the brush is closed.
            Assert.Equal(CellPropertyType.BARREN, BaseGrid.Instance.GetCell(painted.gridPosition).CellProperty);
        });

        /// <summary>
        /// Start values set in the editor carry over into a new game started from the published
        /// scenario.
        /// </summary>
        [Fact]
        public void APublishedScenarioStartsWithTheStartValuesSetInTheEditor() => Isolated.Run(() =>
        {
            using GamePlayer player = OpenEditor(new GamePlayer(TextWriter.Null) { ConfigsDir = CopyConfigs() });
            Assert.True(player.Click("openScenarioSettingsPopupButton"));
            player.Wait(0.5f);
            // Appending a 0 to each field is expected to turn ecology into 1000, and economy
            // likewise, as the end of the test shows.
            Assert.True(player.Click("StartEcology/_inputField"));
            player.Type("0");
            Assert.True(player.Click("StartEconomy/_inputField"));
            player.Type("0");
            Assert.True(player.Click("applyButton"));
            ScenariosTemplate scenario = IngameLevelEditorManager.Instance.ScenarioData;
            Assert.Equal(1000, scenario.StartEcology);
            Assert.True(player.Click("publishScenarioButton"));
            player.Wait(0.5f);
            Assert.True(player.Click("acceptButton"));
            Assert.True(player.WaitUntil(() => Config.Instance.IsLoaded && IngameLevelEditorManager.Instance.CurrentScenarioExistsInConfig(), 10f));

            // Leaves the editor through the HUD settings and waits up to 20 seconds for the planet
            // menu's Earth object to appear.
            Assert.True(player.Click("HUD/settingsButton"));
            player.Wait(1f);
            Assert.True(player.Click("ScenarioSettingsMenu/leftButton"));
            Assert.True(player.WaitUntil(() => Object.FindObjectOfType<Alvario.MyPlanetEarth.Interface.Menu.Earth>() != null, 20f));
            player.Wait(1f);
            Assert.True(player.Click("Canvas/PlanetMenu/devScenariosButton"));
            player.Wait(0.5f);
            // The #2 suffix picks one of several ScenarioDisplayer clones that share the same
            // name.
            Assert.True(player.Click("Canvas/ScenarioMenu/scenarioParent/ScenarioDisplayer(Clone)#2"));
            player.Wait(0.5f);
            Assert.True(player.Click("ScenarioMenu/newGameButton"));
            player.Wait(0.5f);
            // The new game needs a name, so "Mine" is typed before confirming.
            Assert.True(player.Click("NewGamePopup(Clone)/inputField"));
            player.Type("Mine");
            Assert.True(player.Click("NewGamePopup(Clone)/button"));
            // Level loading can be slow, so up to 60 seconds are allowed.
            Assert.True(player.WaitUntil(() => LevelManager.Instance.LoadingFinished, 60f));
            // The running game must be the scenario just published, starting with ecology and
            // economy both at 1000.
            Assert.Equal(scenario.Id, GameManager.Instance.CurrentScenario.Id);
            Assert.Equal(1000f, GameManager.Instance.Ecology);
            Assert.Equal(1000f, GameManager.Instance.Economy);
        });

        /// <summary>
        /// Copies every file from the Configs folder beside the test binaries into a Configs folder
        /// one level above the persistent data path, then returns that path for use as the player's
        /// ConfigsDir.
        /// </summary>
        private static string CopyConfigs()
        {
            string configs = Path.Combine(Application.persistentDataPath, "..", "Configs");
            Directory.CreateDirectory(configs);
            foreach (string sheet in Directory.GetFiles(Path.Combine(System.AppContext.BaseDirectory, "Configs")))
            {
                File.Copy(sheet, Path.Combine(configs, Path.GetFileName(sheet)));
            }
            return configs;
        }

        /// <summary>
        /// Starts the game, or starts the given player if one is passed, then opens the level
        /// editor. It waits up to 30 seconds for the editor HUD to exist and the level to finish
        /// loading, then one more second so the UI can settle.
        /// </summary>
        private static GamePlayer OpenEditor(GamePlayer player = null)
        {
            player = TestGame.Start(player);
            Assert.True(player.Click("ingameEditorButton"));
            Assert.True(player.WaitUntil(() => IngameLevelEditorHUD.Instance != null && LevelManager.Instance.LoadingFinished, 30f));
            player.Wait(1f);
            return player;
        }

        /// <summary>
        /// Opens the import dialog, sets the path the file dialog will return, accepts, and allows
        /// one second for the imported scenario to be applied.
        /// </summary>
        private static void Import(GamePlayer player, string file)
        {
            Assert.True(player.Click("localImportScenarioButton"));
            player.Wait(0.5f);
            player.Run("file " + file);
            Assert.True(player.Click("acceptButton"));
            player.Wait(1f);
        }
    }
}
