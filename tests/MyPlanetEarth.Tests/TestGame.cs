using System.Globalization;
using System.Linq;
using Alvario.MyPlanetEarth.Configuration;
using Alvario.MyPlanetEarth.Grids;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interface.Menu;
using Alvario.MyPlanetEarth.Interface.Menu.Menus;
using Alvario.MyPlanetEarth.Interface.Menu.Menus.Helper;
using Alvario.MyPlanetEarth.Interface.Popups.Helper;
using Alvario.MyPlanetEarth.Manager;
using MyPlanetEarth.Player;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

namespace MyPlanetEarth.Tests
{
    // For tests inside Isolated.Run: starts the game as a user does and brings it into a running level.
    public static class TestGame
    {
        // Planet menu: drag the earth, pick the scenario's button, start a new game; waits until the level runs.
        public static GamePlayer StartNewGame(int? scenarioId = null)
        {
            GamePlayer player = ShowScenario(null, scenarioId);
            Assert.True(player.Click("Canvas/PlanetMenu/taskDisplayer/button"));
            WaitForLevel(player);
            return player;
        }

        // Starts the game (a new player unless one is given) and waits for the planet menu with the configs loaded.
        public static GamePlayer Start(GamePlayer player = null)
        {
            player ??= new GamePlayer(System.IO.TextWriter.Null);
            player.Start();
            return WaitForPlanetMenu(player);
        }

        // Starts the game unless a player is given and selects a scenario on the planet menu (the published one unless
        // an id is given; its task and save files shown).
        public static GamePlayer ShowScenario(GamePlayer player = null, int? scenarioId = null)
        {
            player = player == null ? Start() : WaitForPlanetMenu(player);
            Vector3 earth = Camera.main.WorldToScreenPoint(Object.FindObjectOfType<Earth>().transform.position);
            string at = earth.x.ToString(CultureInfo.InvariantCulture) + " " + earth.y.ToString(CultureInfo.InvariantCulture);
            player.Run("mouse " + at + " down");
            player.Run("mouse " + (earth.x + 5f).ToString(CultureInfo.InvariantCulture) + " " + earth.y.ToString(CultureInfo.InvariantCulture) + " down");
            player.Run("mouse " + at + " up");
            ScenarioButton button = null;
            Assert.True(player.WaitUntil(() => (button = Object.FindObjectsOfType<ScenarioButton>()
                .FirstOrDefault(b => scenarioId == null ? b.Island.Scenario.Published : b.Island.Scenario.Id == scenarioId)) != null, 5f));
            player.Wait(0.5f);
            Assert.True(player.Click(GamePlayer.PathOf(button.gameObject) + "/selectButton"));
            player.Wait(1.5f);
            return player;
        }

        private static GamePlayer WaitForPlanetMenu(GamePlayer player)
        {
            Assert.True(player.WaitUntil(() => Object.FindObjectOfType<Earth>() != null && Config.Instance.IsLoaded, 20f));
            player.Wait(1f);
            return player;
        }

        // Leaves the level through the settings menu's left button, which saves, and waits for the planet menu.
        public static void LeaveToPlanetMenu(GamePlayer player)
        {
            Assert.True(player.Click("HUD/settingsButton"));
            Assert.True(player.Click("Menus/ScenarioSettingsMenu/leftButton"));
            Assert.True(player.WaitUntil(() => SceneManager.GetActiveScene().name == "PlanetMenu" && Object.FindObjectOfType<PlanetMenu>() != null, 10f));
            player.Wait(1f);
        }

        public static void WaitForLevel(GamePlayer player)
        {
            Assert.True(player.WaitUntil(() => LevelManager.Instance.LoadingFinished, 60f));
        }

        // Shop: the category's tab, the building's item, its buy button; the building then waits for its cell.
        public static void Buy(GamePlayer player, string category, string name)
        {
            Assert.True(player.Click("HUD/shopButton"));
            player.Wait(1f);
            Assert.True(player.Click("ShopPopup(Clone)/itemCategories/" + category));
            player.Wait(0.5f);
            Assert.True(EventSystem.Click(Object.FindObjectsOfType<ShopItem>().First(i => i.Template.Name == name).DefaultBackground.gameObject));
            player.Wait(0.5f);
            Assert.True(player.Click("ShopPopup(Clone)/_shopInfoView/_button"));
            player.Wait(1f);
        }

        // A left click on a grid cell, where the camera shows it.
        public static void ClickCell(GamePlayer player, int x, int y)
        {
            Vector3 cell = Camera.main.WorldToScreenPoint(BaseGrid.Instance.ToWorldPosition(new int2(x, y)));
            string at = cell.x.ToString(CultureInfo.InvariantCulture) + " " + cell.y.ToString(CultureInfo.InvariantCulture);
            player.Run("mouse " + at + " down");
            player.Run("mouse " + at + " up");
        }

        // The bought or moved building onto the clicked cell, confirmed with the navigation menu's place button.
        public static void Place(GamePlayer player, int x, int y)
        {
            ClickCell(player, x, y);
            Assert.True(player.Click("HUD/navigationMenu/placeButton"));
            player.Wait(0.5f);
        }

        // Places a building on a cell as the shop's placement does once the player confirms it (price taken).
        public static T Place<T>(GamePlayer player, string name, int x, int y) where T : Placeable
        {
            GameObject prefab = null;
            JaldaVex.ResourceManager.Instance.LoadRessource<GameObject>("Buildings/" + name + ".prefab").OnDone += a => prefab = a.Asset;
            Assert.True(player.WaitUntil(() => prefab != null, 2f));
            Placeable placeable = BuildingManager.InstantiatePlaceable(prefab);
            var cell = BaseGrid.Instance.GetCell(new int2(x, y));
            if (placeable is Building building)
            {
                building.SettleFromShop(cell);
            }
            else
            {
                placeable.Settle(cell);
            }
            player.RunFrames(1);
            return (T)placeable;
        }

        public static T At<T>(int x, int y) where T : Placeable => BaseGrid.Instance.GetCell(new int2(x, y)).GetPlaceable<T>();
    }
}
