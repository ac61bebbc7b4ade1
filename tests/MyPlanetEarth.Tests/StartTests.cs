/*
 * Checks game start-up in two ways. A normal start must show published scenarios on the planet
 * menu's islands along with a settings button. With MPE_OFFLINE set, the config download fails,
 * and the no-internet popup appears while Config stays unloaded.
 */
using System;
using System.Linq;
using Alvario.MyPlanetEarth.Configuration;
using Alvario.MyPlanetEarth.Interface.Menu;
using Alvario.MyPlanetEarth.Interface.Popups;
using MyPlanetEarth.Player;
using Xunit;
using Object = UnityEngine.Object;

namespace MyPlanetEarth.Tests
{
    public class StartTests
    {
        [Fact]
        public void SplashLoadsConfigsAndShowsTheScenariosOnThePlanetMenu() => Isolated.Run(() =>
        {
            using GamePlayer player = TestGame.Start();
            player.Wait(1f);

            Island[] islands = Object.FindObjectOfType<Earth>().Islands.Where(i => i != null).ToArray();
            Assert.Contains(islands, i => i.Scenario != null && i.Scenario.Published);
            Assert.Contains("Canvas/PlanetMenu/settingsButton", player.Screen());
        });

        [Fact]
        public void FailedConfigDownloadShowsTheNoInternetPopup() => Isolated.Run(() =>
        {
            // The variable is set before the player starts and cleared in finally, so a failing
            // assertion does not leave later tests running offline.
            Environment.SetEnvironmentVariable("MPE_OFFLINE", "1");
            try
            {
                // TextWriter.Null discards the player's output. Start is called on the player
                // directly instead of going through TestGame.
                using var player = new GamePlayer(System.IO.TextWriter.Null);
                player.Start();

                Assert.True(player.WaitUntil(() => Object.FindObjectOfType<NoInternetPopup>() != null, 20f));
                Assert.False(Config.Instance.IsLoaded);
            }
            finally
            {
                Environment.SetEnvironmentVariable("MPE_OFFLINE", null);
            }
        });
    }
}
