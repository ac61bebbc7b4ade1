/*
 * Plays whole games through TestGame helpers and checks how savegames are written, listed, loaded
 * and deleted. Each test starts from an empty data folder through Isolated.Run, so save counts
 * start at zero. Saves are observed through the .save files under SavegameManager.SavePath, the
 * SaveFileButton and SavegameDisplayer objects in the menus, and SavegameManager's SavegameInfos.
 * Leaving to the planet menu, quitting, and the autosave timer all write saves. Loading is checked
 * by recording world state before leaving and comparing it after the save is loaded again.
 */
using System.IO;
using System.Linq;
using Alvario.MyPlanetEarth;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Environment.World;
using Alvario.MyPlanetEarth.Grids;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interface.Menu.Menus;
using Alvario.MyPlanetEarth.Interface.Menu.Menus.Helper;
using Alvario.MyPlanetEarth.Interface.Popups.Helper;
using Alvario.MyPlanetEarth.Manager;
using MyPlanetEarth.Player;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace MyPlanetEarth.Tests
{
    public class SavegameTests
    {
        [Fact]
        public void NewGameFromThePlanetMenuRunsTheScenariosLevel() => Isolated.Run(() =>
        {
            using GamePlayer player = TestGame.StartNewGame();

            // Scenario 1 is expected to run in the scene named "6".
            Assert.Equal("6", SceneManager.GetActiveScene().name);
            Assert.Equal(1, GameManager.Instance.CurrentScenario.Id);
            player.Wait(2f);
            // After two seconds the HUD money text shows GameManager's current money.
            Assert.Contains($"text HUD/moneyDisplayer/valueText: \"{GameManager.Instance.Money}\"", player.Screen());
        });

        [Fact]
        public void NamedNewGameRefusesABlankNameThenStarts() => Isolated.Run(() =>
        {
            using GamePlayer player = TestGame.Start();
            Assert.True(player.Click("Canvas/PlanetMenu/devScenariosButton"));
            player.Wait(0.5f);
            // Click results are not asserted here. The checks that follow on the screen and the
            // scene show whether the clicks worked.
            player.Click("ScenarioMenu/newGameButton");
            player.Wait(0.5f);

            player.Click("NewGamePopup(Clone)/button");
            player.Wait(0.5f);
            // Confirming with an empty name shows a fade-out message and keeps the planet menu
            // scene active.
            Assert.Contains("FadeOutTextUI(Clone)/text: \"Please enter a valid name.\"", player.Screen());
            Assert.Equal("PlanetMenu", SceneManager.GetActiveScene().name);

            player.Click("NewGamePopup(Clone)/inputField");
            player.Type("My Town");
            player.Click("NewGamePopup(Clone)/button");
            TestGame.WaitForLevel(player);
            Assert.Equal("6", SceneManager.GetActiveScene().name);
            TestGame.LeaveToPlanetMenu(player);
            // Leaving the level writes exactly one save, and it carries the typed name.
            Assert.Equal("My Town", Assert.Single(SavegameManager.Instance.SavegameInfos).Name);
        });

        [Fact]
        public void AutosaveWritesWhilePlayingAndLeavingSavesToTheScenariosList() => Isolated.Run(() =>
        {
            using GamePlayer player = TestGame.StartNewGame();
            // Starting a new game writes no save file yet.
            Assert.Empty(Directory.GetFiles(SavegameManager.SavePath, "*.save"));

            // 121 seconds of game time are expected to be enough for one autosave, which must
            // already contain the starting Townhall.
            player.Wait(121f);
            string save = Assert.Single(Directory.GetFiles(SavegameManager.SavePath, "*.save"));
            Assert.Contains("\"AssetName\":\"Townhall\"", File.ReadAllText(save));

            TestGame.LeaveToPlanetMenu(player);
            TestGame.ShowScenario(player);
            // Leaving writes into the same save rather than a new one, so there is still one file
            // and one button in the scenario's list.
            Assert.Single(Directory.GetFiles(SavegameManager.SavePath, "*.save"));
            Assert.Single(Object.FindObjectsOfType<SaveFileButton>());
            // The save belongs to scenario 1.
            Assert.Equal(1, Assert.Single(SavegameManager.Instance.SavegameInfos).ScenarioId);
        });

        [Fact]
        public void QuittingARunningGameSavesWhatWasBuiltSinceTheLastAutosave() => Isolated.Run(() =>
        {
            using GamePlayer player = TestGame.StartNewGame();
            TestGame.Buy(player, "Resource", "Lumberjack");
            // Places the bought Lumberjack at grid offset 5, 0. The save only happens when
            // quitting, which shows that quitting writes what was built after the last save.
            TestGame.Place(player, 5, 0);
            player.Quit();
            Assert.Contains("\"AssetName\":\"Lumberjack\"", File.ReadAllText(Assert.Single(Directory.GetFiles(SavegameManager.SavePath, "*.save"))));
        });

        [Fact]
        public void LoadingASaveRestoresBuildingsStorageMapAndValues() => Isolated.Run(() =>
        {
            using GamePlayer player = TestGame.StartNewGame();
            // State is recorded before leaving and compared after loading: the only building's
            // position, the map resources, the first trash container and stored resource 1.
            Vector3 townhall = Assert.Single(BuildingManager.Instance.GetBuildings()).transform.position;
            BaseGrid.Instance.GridResources.PlaceTree();
            GlobalStorage.Instance.AddToStorage(ResourceTemplate.GetConfig(1), 7);
            // A minute of play lets trash containers appear, which the assertion below relies on.
            player.Wait(60f);
            // Positions are sorted by x and then z, so the comparison after loading does not
            // depend on object order.
            Vector3[] map = Object.FindObjectsOfType<MapResource>().Select(r => r.transform.position).OrderBy(p => p.x).ThenBy(p => p.z).ToArray();
            Assert.NotEmpty(BaseGrid.Instance.WorldTrash.ContainerList);
            Vector3 trash = BaseGrid.Instance.WorldTrash.ContainerList[0].transform.position;
            // Starts sequence 2 and plays its dialogue to the end, so the loaded game can be
            // checked for the finished sequence.
            GameManager.Instance.SequenceManager.StartSequence(2);
            Assert.True(player.WaitUntil(() => player.Screen().Contains("_text: \"Nature is suffering. Build cleaner and plant forests!\""), 5f));
            Assert.True(player.Click("HUD/dialogueUI/_continueButton"));
            Assert.True(player.WaitUntil(() => !GameManager.Instance.SequenceManager.InSequence(), 2f));
            TestGame.LeaveToPlanetMenu(player);
            // Reads the saved values after leaving, since leaving writes the current save.
            var saved = SavegameManager.Instance.CurrentSavegame.GameStatsSaveData;
            int wood = SavegameManager.Instance.CurrentSavegame.GlobalStorageSaveData.Items[1];
            var before = SavegameManager.Instance.CurrentSavegame;

            TestGame.ShowScenario(player);
            player.Click("saveFileDisplayer/saveFilesParent/SaveFileButton(Clone)/button");
            float ecology = 0f;
            int money = 0;
            int buildings = 0;
            // Subscribing before the level loads captures ecology, money and building count at the
            // moment loading finishes, before further play can change them.
            SavegameManager.Instance.CurrentSavegame.OnLoadingFinished += () => (ecology, money, buildings) = (GameManager.Instance.Ecology, GameManager.Instance.Money, BuildingManager.Instance.GetBuildings<Building>().Count);
            TestGame.WaitForLevel(player);
            Assert.Equal(BuildingManager.Instance.GetBuildings<Building>().Count, buildings);

            Assert.Equal(townhall, Assert.Single(BuildingManager.Instance.GetBuildings()).transform.position);
            // The map resources must come back at the same positions, compared in the same x, then
            // z order.
            Assert.Equal(map, Object.FindObjectsOfType<MapResource>().Select(r => r.transform.position).OrderBy(p => p.x).ThenBy(p => p.z));
            Assert.Equal(trash, Assert.Single(BaseGrid.Instance.WorldTrash.ContainerList).transform.position);
            Assert.Equal(wood, GlobalStorage.Instance.GetItemCountInStorage(ResourceTemplate.GetConfig(1)));
            Assert.Equal(saved.Ecology, ecology);
            Assert.Equal(saved.Money, money);
            Assert.True(GameManager.Instance.SequenceManager.IsSequenceFinished(2));
            // The ecology history must come back in the same order as it was saved.
            Assert.Equal(before.StatisticsIntervals.Select(i => i.Ecology), StatisticsManager.Instance.StatisticsIntervals.Select(i => i.Ecology));
            // Watchers may register shortly after loading, so the count is polled for up to 2
            // seconds, and at least one watcher must be active.
            Assert.True(player.WaitUntil(() => InfluencerManager.Instance.ActiveInfluencerWatchers.Count == before.InfluencerWatcherSavedata.activeInfluencerWatcher.Count, 2f) && InfluencerManager.Instance.ActiveInfluencerWatchers.Any());
        });

        [Fact]
        public void ContinueInTheScenarioMenuLoadsTheNewestSave() => Isolated.Run(() =>
        {
            using GamePlayer player = TestGame.StartNewGame();
            TestGame.LeaveToPlanetMenu(player);
            TestGame.ShowScenario(player);
            player.Click("Canvas/PlanetMenu/taskDisplayer/button");
            TestGame.WaitForLevel(player);
            TestGame.LeaveToPlanetMenu(player);
            // The newest save is the one with the latest DateTime. Its SavegameName is compared
            // with the loaded save's Id as text.
            string newest = SavegameManager.Instance.SavegameInfos.OrderByDescending(i => i.DateTime).First().SavegameName;

            Assert.True(player.Click("Canvas/PlanetMenu/devScenariosButton"));
            player.Wait(0.5f);
            player.Click("ScenarioMenu/continueButton");
            player.Wait(0.5f);
            // The two games played so far give two entries in the load popup.
            Assert.Equal(2, Object.FindObjectsOfType<SavegameDisplayer>().Length);
            Assert.True(player.Click("LoadGamePopup(Clone)/continueButton"));
            Assert.Equal(newest, SavegameManager.Instance.CurrentSavegame.Id.ToString());
            TestGame.WaitForLevel(player);
        });

        [Fact]
        public void DeletesOneSeveralAndAllSaves() => Isolated.Run(() =>
        {
            using GamePlayer player = TestGame.StartNewGame();
            TestGame.LeaveToPlanetMenu(player);
            // Three more games added to the first one give four saves.
            for (int i = 0; i < 3; i++)
            {
                TestGame.ShowScenario(player);
                player.Click("Canvas/PlanetMenu/taskDisplayer/button");
                TestGame.WaitForLevel(player);
                TestGame.LeaveToPlanetMenu(player);
            }
            TestGame.ShowScenario(player);
            Assert.Equal(4, Object.FindObjectsOfType<SaveFileButton>().Length);

            // Deletes the first listed save through its confirmation popup, removing both the
            // button and the file.
            player.Click("saveFileDisplayer/saveFilesParent/SaveFileButton(Clone)/deleteButton");
            player.Wait(0.5f);
            player.Click("ConfirmationPopup(Clone)/_confirmButton");
            player.Wait(0.5f);
            Assert.Equal(3, Object.FindObjectsOfType<SaveFileButton>().Length);
            Assert.Equal(3, Directory.GetFiles(SavegameManager.SavePath, "*.save").Length);

            Assert.True(player.Click("Canvas/PlanetMenu/devScenariosButton"));
            player.Wait(0.5f);
            player.Click("ScenarioMenu/deleteButton");
            player.Wait(0.5f);
            // Ticks two of the three delete toggles, so one save should remain after the batch
            // delete.
            foreach (Toggle toggle in Object.FindObjectsOfType<Toggle>().Where(t => t.name == "deleteToggle").Take(2).ToList())
            {
                Assert.True(EventSystem.Click(toggle.gameObject));
            }
            player.Click("DeleteGamePopup(Clone)/deleteGameButton");
            player.Wait(0.5f);
            player.Click("DeletePopup(Clone)/acceptButton");
            player.Wait(0.5f);
            Assert.Single(Directory.GetFiles(SavegameManager.SavePath, "*.save"));
            Assert.Single(SavegameManager.Instance.SavegameInfos);

            // RemoveAllSavegames empties the save folder completely, not only the .save files, and
            // clears the info list.
            SavegameManager.Instance.RemoveAllSavegames();
            Assert.Empty(Directory.GetFiles(SavegameManager.SavePath));
            Assert.Empty(SavegameManager.Instance.SavegameInfos);
        });
    }
}
