using System.Globalization;
using System.Linq;
using Alvario.MyPlanetEarth.Configuration;
using Alvario.MyPlanetEarth.Interface.Menu;
using Alvario.MyPlanetEarth.Interface.Menu.Menus.Helper;
using Alvario.MyPlanetEarth.Manager;
using MyPlanetEarth.Player;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace MyPlanetEarth.Tests
{
    // For tests inside Isolated.Run: starts the game as a user does and brings it into a running level.
    public static class TestGame
    {
        // Planet menu: drag the earth, pick the published scenario's button, start a new game; waits until the level runs.
        public static GamePlayer StartNewGame()
        {
            GamePlayer player = ShowScenario();
            Assert.True(player.Click("Canvas/PlanetMenu/taskDisplayer/button"));
            WaitForLevel(player);
            return player;
        }

        // Starts the game and selects the published scenario on the planet menu (its task and save files shown).
        public static GamePlayer ShowScenario(GamePlayer player = null)
        {
            if (player == null)
            {
                player = new GamePlayer(System.IO.TextWriter.Null);
                player.Start();
            }
            Assert.True(player.WaitUntil(() => Object.FindObjectOfType<Earth>() != null && Config.Instance.IsLoaded, 20f));
            player.Wait(1f);
            Vector3 earth = Camera.main.WorldToScreenPoint(Object.FindObjectOfType<Earth>().transform.position);
            string at = earth.x.ToString(CultureInfo.InvariantCulture) + " " + earth.y.ToString(CultureInfo.InvariantCulture);
            player.Run("mouse " + at + " down");
            player.Run("mouse " + (earth.x + 5f).ToString(CultureInfo.InvariantCulture) + " " + earth.y.ToString(CultureInfo.InvariantCulture) + " down");
            player.Run("mouse " + at + " up");
            ScenarioButton button = null;
            Assert.True(player.WaitUntil(() => (button = Object.FindObjectsOfType<ScenarioButton>().FirstOrDefault(b => b.Island.Scenario.Published)) != null, 5f));
            player.Wait(0.5f);
            Assert.True(player.Click(GamePlayer.PathOf(button.gameObject) + "/selectButton"));
            player.Wait(1.5f);
            return player;
        }

        public static void WaitForLevel(GamePlayer player)
        {
            Assert.True(player.WaitUntil(() => LevelManager.Instance.LoadingFinished, 60f));
        }
    }
}
