/*
 * Tests of the developer console and the developer statistics panel, each run with
 * developmentBuild set to true. The first fact uses TestGame.Start, which runs no scenario, so
 * commands that need a level fail there. The others start a new game. Commands are typed into the
 * focused input and sent with Return through Command. Results are checked in
 * DeveloperConsole.Instance.Log, in engine state such as Time.timeScale, or in the text returned
 * by player.Screen().
 */
using Alvario.MyPlanetEarth;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Console;
using Alvario.MyPlanetEarth.Interface.Menu;
using Alvario.MyPlanetEarth.Manager;
using MyPlanetEarth.Player;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace MyPlanetEarth.Tests
{
    public class ConsoleTests
    {
        /// <summary>
        /// Path of the console's input field; its absence from Screen() is how the tests tell that
        /// the console is closed.
        /// </summary>
        private const string Input = "ConsoleUI(Clone)/_contentRef/_inputRef";

        [Fact]
        public void F3OpensTheConsoleWhichAnswersCommandsAndWrongInput() => Isolated.Run(() =>
        {
            using GamePlayer player = TestGame.Start();
            Assert.DoesNotContain(Input, player.Screen());

            player.Key("F3");
            // F3 opens the console with an empty input that already has focus, so Command can type
            // straight away.
            Assert.Contains("input " + Input + ": \"\" (focused)", player.Screen());
            Command(player, "help");
            Assert.Contains("* targetfps", DeveloperConsole.Instance.Log);
            // "list 7" prints entries in the form "* ID = n, Name = x", and Wood is listed with ID
            // 1.
            Command(player, "list 7");
            Assert.Contains("* ID = 1, Name = Wood", DeveloperConsole.Instance.Log);
            Command(player, "timescale 2");
            Assert.Equal(2f, Time.timeScale);
            Command(player, "targetfps 60");
            Assert.Equal(60, Application.targetFrameRate);
            Command(player, "fly");
            Assert.Contains("<color=\"red\">Unknown command: fly</color>", DeveloperConsole.Instance.Log);
            Command(player, "give 1 10");
            // Without a running scenario, give fails and reports its reason in red instead of
            // changing storage.
            Assert.Contains("<color=\"red\">Unable to execute give: Requires a running scenario.</color>", DeveloperConsole.Instance.Log);
            Command(player, "clear");
            // clear empties the log, so the earlier "fly" line is gone.
            Assert.DoesNotContain("fly", DeveloperConsole.Instance.Log);

            player.Key("F3");
            Assert.DoesNotContain(Input, player.Screen());
        }, developmentBuild: true);

        // The commands on a running level: items, values, debug modes, scripts and missions.
        [Fact]
        public void ConsoleCommandsChangeTheRunningLevel() => Isolated.Run(() =>
        {
            using GamePlayer player = TestGame.StartNewGame();
            StorableTemplate wood = StorableTemplate.GetTemplateById(1);
            int woodBefore = GlobalStorage.Instance.GetItemCountInStorage(wood);
            int moneyBefore = GameManager.Instance.Money;
            player.Key("F3");

            Command(player, "give 1 10");
            Assert.Equal(woodBefore + 10, GlobalStorage.Instance.GetItemCountInStorage(wood));
            Command(player, "add MONEY 100");
            Assert.Equal(moneyBefore + 100, GameManager.Instance.Money);
            // Target names are case-sensitive: lowercase money is rejected and the balance stays
            // 100 above where it started.
            Command(player, "add money 100");
            Assert.Equal(moneyBefore + 100, GameManager.Instance.Money);
            Assert.Contains("<color=\"red\">Unable to execute add: Unknown target: money</color>", DeveloperConsole.Instance.Log);
            Command(player, "debug GODMODE");
            Assert.True(DeveloperConsole.Instance.DebugFlags.HasFlag(ConsoleDebugFlags.DEBUG_GODMODE));
            Command(player, "execute $money");
            // $money evaluates to the current balance, which is logged after a closing colour tag
            // and ends with a newline.
            Assert.Contains("</color> " + GameManager.Instance.Money + "\n", DeveloperConsole.Instance.Log);
            Command(player, "execute game_value(money)");
            // A bare identifier as the argument of game_value is rejected, because the function
            // expects a String.
            Assert.Contains("<color=\"red\">Invalid function argument type, expected: String</color>", DeveloperConsole.Instance.Log);
            Command(player, "mission remove");
            Assert.Contains("Removed all character missions.", DeveloperConsole.Instance.Log);
            Command(player, "debug FLY");
            Assert.Contains("Unknown mode: FLY", DeveloperConsole.Instance.Log);
        }, developmentBuild: true);

        [Fact]
        public void DeveloperStatisticsShowRuntimeGridAndScenarioTabs() => Isolated.Run(() =>
        {
            using GamePlayer player = TestGame.StartNewGame();
            // Prefix shared by every statistics entry line; each check below appends the text an
            // entry starts with.
            const string Tab = "text DeveloperStatisticsUI(Clone)/_contentRef/_tabContentRef/DeveloperStatisticsEntry(Clone): ";
            Assert.DoesNotContain(Tab, player.Screen());

            player.Key("F10");
            player.Wait(0.5f);
            Assert.Contains(Tab + "\"FPS: ", player.Screen());
            Assert.True(player.Click("_gridButtonRef"));
            // The pointer is moved before the grid tab is read, and the tab is then expected to
            // list a cell layer.
            player.Run("mouse 960 540");
            player.Wait(0.5f);
            Assert.Contains(Tab + "\"Dimensions: " + BaseGridSize(), player.Screen());
            // A new game is expected to have 24 forest cells.
            Assert.Contains(Tab + "\"Forest Cells: 24\"", player.Screen());
            Assert.Contains("* Cell Layer: ", player.Screen());
            Assert.True(player.Click("_scenarioButtonRef"));
            player.Wait(0.5f);
            Assert.Contains(Tab + "\"Name: " + GameManager.Instance.CurrentScenario.ScenarioName + "\"", player.Screen());

            // The tabs go on updating in the next game, whose game time starts again at 0.
            Assert.True(player.Click("_runtimeButtonRef"));
            // Twenty seconds pass before leaving. Five seconds into the next level the game time
            // must lie between 3 and 10, so it restarted rather than carrying the earlier time on,
            // and the runtime tab must show that same value.
            player.Wait(20f);
            TestGame.LeaveToPlanetMenu(player);
            TestGame.ShowScenario(player);
            Assert.True(player.Click("Canvas/PlanetMenu/taskDisplayer/button"));
            TestGame.WaitForLevel(player);
            player.Wait(5f);
            Assert.InRange(GameManager.Instance.TotalGameTime, 3, 10);
            Assert.Contains("Game Time (Ticks): " + GameManager.Instance.TotalGameTime + "\"", player.Screen());
        }, developmentBuild: true);

        /// <summary>
        /// Formats the base grid's size as width "x" height, so a 40 by 30 grid gives "40x30".
        /// </summary>
        private static string BaseGridSize()
        {
            var size = Alvario.MyPlanetEarth.Grids.BaseGrid.Instance.GridSize;
            return size.x + "x" + size.y;
        }

        /// <summary>
        /// Types the text into the focused console input and submits it with Return.
        /// </summary>
        private static void Command(GamePlayer player, string text)
        {
            player.Type(text);
            player.Key("Return");
        }
    }
}
