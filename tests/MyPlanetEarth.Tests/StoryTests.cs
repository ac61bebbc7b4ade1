/*
 * Plays scripted parts of a scenario through a GamePlayer and the singleton managers. The tests
 * cover victory missions and winning, a met condition surviving a save and reload, losing on zero
 * social, character missions spawned from the console, the tutorial, event dialogues and
 * influencers, events that must not leak between games, an event on an upgrade, the question popup
 * at five minutes, and the script parser. Most tests write values straight into GameManager
 * (Ecology, Economy, Social, TotalGameTime) to reach a condition quickly, then give the game's own
 * checks a few seconds to react. Town lays out a fixed street that several tests reuse.
 */
using System.Collections.Generic;
using System.Linq;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interface.Menu;
using Alvario.MyPlanetEarth.Interface.Popups;
using Alvario.MyPlanetEarth.Interface.Popups.Helper;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Parser;
using MyPlanetEarth.Player;
using UnityEngine;
using Xunit;
using static MyPlanetEarth.Tests.TestGame;
using Object = UnityEngine.Object;

namespace MyPlanetEarth.Tests
{
    public class StoryTests
    {
        [Fact]
        public void WinStatsReachedCompleteTheTaskBarsMissionsOneByOneAndWinTheGame() => Isolated.Run(() =>
        {
            using GamePlayer player = TestGame.StartNewGame();
            // The victory missions are read by index. The task bar first asks for 60% ecology,
            // mission 3 completes once the five-house town stands, and mission 0 completes once
            // ecology is set to 700.
            List<Alvario.MyPlanetEarth.Interface.Popups.Helper.VictoryMission> missions = MissionManager.Instance.VictoryMissionList;
            Assert.True(player.WaitUntil(() => player.Screen().Contains("text HUD/taskBar/_description: \"Reach 60% ecology.\""), 3f));

            Town(player, 5);
            Assert.True(player.WaitUntil(() => missions[3].Completed, 3f));
            GameManager.Instance.Ecology = 700f;
            Assert.True(player.WaitUntil(() => missions[0].Completed, 3f));
            // With ecology met, the game is not yet over, and within 5 seconds the task bar moves
            // on to the economy mission.
            Assert.False(GameOverManager.Instance.IsGameOver());
            Assert.True(player.WaitUntil(() => player.Screen().Contains("text HUD/taskBar/_description: \"Reach 60% economy.\""), 5f));

            // The task bar's trend arrow now follows the economy alone, not the finished ecology mission as well.
            UnityEngine.UI.Image trend = GamePlayer.Find("HUD/taskBar/_trendDisplay/_image").GetComponent<UnityEngine.UI.Image>();
            bool ticked = false;
            // The handler flags the next ecology tick, so the trend colour is read only after a
            // tick has updated it. Raising ecology while cutting economy by 100 must still show
            // the negative colour.
            GameManager.Instance.ImpactLoopProcess.OnEcologyTickChange += (oldValue, newValue) => ticked = true;
            GameManager.Instance.Ecology = 900f;
            GameManager.Instance.Economy -= 100f;
            Assert.True(player.WaitUntil(() => ticked, 5f));
            Assert.Equal(Alvario.MyPlanetEarth.Interface.Colors.GetNegativeColor(), trend.color);

            // Raising economy and social to 700 as well completes the win. After a one-second
            // settle, the popup says Victory!, the state is GameWon, processes are paused and
            // saving is disallowed.
            GameManager.Instance.Economy = 700f;
            GameManager.Instance.Social = 700f;
            Assert.True(player.WaitUntil(() => Object.FindObjectOfType<GameOverPopup>() != null, 3f));
            player.Wait(1f);
            Assert.Equal(GameOverManager.GameState.GameWon, GameOverManager.Instance.StateOfGame);
            Assert.Contains("GameOverPopup(Clone)/_headerText: \"Victory!\"", player.Screen());
            Assert.True(ProcessManager.Instance.Paused);
            Assert.False(SavegameManager.Instance.AllowSave);
        });

        // A win condition met before saving stays met in the loaded game, so the game is won once the others are met.
        [Fact]
        public void WinConditionMetInASavedGameCountsForTheWinAfterLoading() => Isolated.Run(() =>
        {
            using GamePlayer player = TestGame.StartNewGame();
            Town(player, 5);
            // Mission 3 is completed with the town before leaving. The game is then reloaded
            // through its save file button rather than started new.
            Assert.True(player.WaitUntil(() => MissionManager.Instance.VictoryMissionList[3].Completed, 3f));
            LeaveToPlanetMenu(player);
            TestGame.ShowScenario(player);
            Assert.True(player.Click("saveFileDisplayer/saveFilesParent/SaveFileButton(Clone)/button"));
            TestGame.WaitForLevel(player);
            player.Wait(1f);

            // After loading, only the three values are raised, so the win depends on mission 3
            // still counting as completed from the save.
            GameManager.Instance.Ecology = 700f;
            GameManager.Instance.Economy = 700f;
            GameManager.Instance.Social = 700f;
            Assert.True(player.WaitUntil(() => GameOverManager.Instance.StateOfGame == GameOverManager.GameState.GameWon, 3f));
        });

        [Fact]
        public void SocialDroppingToZeroLosesTheGame() => Isolated.Run(() =>
        {
            using GamePlayer player = TestGame.StartNewGame();
            player.Wait(1f);
            // Setting social to 0 must produce the game-over popup within 3 seconds with the
            // NoSocial condition. The popup header says Game over! and the shop button turns grey.
            GameManager.Instance.Social = 0f;
            Assert.True(player.WaitUntil(() => Object.FindObjectOfType<GameOverPopup>() != null, 3f));
            player.Wait(1f);
            Assert.Equal(GameOverManager.GameOverConditions.NoSocial, GameOverManager.Instance.GameOverCondition);
            Assert.True(GameOverManager.Instance.IsGameLost());
            Assert.Contains("GameOverPopup(Clone)/_headerText: \"Game over!\"", player.Screen());
            Assert.Equal(Color.grey, Alvario.MyPlanetEarth.Interface.GUI.HUD.Instance.ShopButton.GetComponent<UnityEngine.UI.Image>().color);

            Assert.True(player.Click("GameOverPopup(Clone)/_backButton"));
            // The back button must return to the planet menu, where an Earth object exists within
            // 5 seconds.
            Assert.True(player.WaitUntil(() => Object.FindObjectOfType<Earth>() != null, 5f));
        });

        [Fact]
        public void CharacterMissionsTakeTheActionOfTheirTemplateAndCompleteWhenTheirValueIsMet() => Isolated.Run(() =>
        {
            using GamePlayer player = TestGame.StartNewGame();
            // F3 opens the console, and each command is typed and then confirmed with Return. The
            // three spawned missions must come out in the order Increase, Reduce, Produce.
            player.Key("F3");
            foreach (string command in new[] { "mission spawn 24 1", "mission spawn 24 5", "mission spawn 23 1" })
            {
                player.Type(command);
                player.Key("Return");
            }
            List<CharacterMission> missions = MissionManager.Instance.MissionList;
            Assert.Equal(new[] { MissionType.Increase, MissionType.Reduce, MissionType.Produce }, missions.Select(m => m.Type));

            // Traffic below the limit (the townhall's alone) and wood produced beyond the asked amount.
            MissionManager.Instance.AcceptCharacterMission(missions[1]);
            MissionManager.Instance.AcceptCharacterMission(missions[2]);
            Place<Placeable>(player, "Road", 0, -3);
            player.Type("give 1 20");
            player.Key("Return");
            Assert.True(missions[1].Completed);
            Assert.True(missions[2].Completed);
            Assert.False(missions[0].Completed);
        }, developmentBuild: true);

        [Fact]
        public void TutorialScenarioGuidesTheFirstStepsWithTheInfluencerAndHighlights() => Isolated.Run(() =>
        {
            using GamePlayer player = TestGame.StartNewGame(6);

            const string bubble = "HUD/influencerUIPosition/InfluencerUI(Clone)/button";
            // This game runs the tutorial. An influencer bubble welcomes the player, a tutorial
            // button object exists and MissionManager.Instance is null.
            Assert.True(player.WaitUntil(() => player.Screen().Contains("speechBubbleText: \"Welcome to My Planet Earth! I will show you around.\""), 3f));
            Assert.True(TutorialManager.Instance.CurrentTutorialButtonObject != null);
            Assert.True(MissionManager.Instance == null);
            player.Wait(1f);
            Assert.True(player.Click(bubble));
            // One click on the bubble moves to the step keyed tutorialText4, which highlights the
            // parent of the energy displayer.
            Assert.True(player.WaitUntil(() => TutorialManager.Instance.CurrentElement.TranslationKey == "tutorialText4", 2f));
            Transform energy = Alvario.MyPlanetEarth.Interface.GUI.HUD.Instance.EnergyDisplayer.transform.parent;
            Assert.Contains(HighlightingManager.Instance.HighlighterList, h => h != null && h.transform.parent == energy);
            player.Wait(1f);
            // The influencer icon restarts the step: its highlight is shown again, and the first one goes.
            Assert.True(player.Click("HUD/tutorialButtonPosition/TutorialInfluencerIcon(Clone)"));
            player.Wait(1f);
            Assert.Equal("tutorialText4", TutorialManager.Instance.CurrentElement.TranslationKey);
            // Single rather than Contains: after the restart, exactly one highlighter may sit on
            // the energy parent, so the earlier one must be gone.
            Assert.Single(HighlightingManager.Instance.HighlighterList, h => h != null && h.transform.parent == energy);
            // Three more bubble clicks, a second apart, reach the step that makes the road button
            // glow. That step also removes the energy highlight.
            Assert.True(player.Click(bubble));
            player.Wait(1f);
            Assert.True(player.Click(bubble));
            player.Wait(1f);
            Assert.True(player.Click(bubble));
            Assert.True(player.WaitUntil(() => GamePlayer.Find("HUD/roadButton/GlowHighlighting(Clone)") != null, 2f));
            Assert.DoesNotContain(HighlightingManager.Instance.HighlighterList, h => h != null && h.transform.parent == energy);

            // Clicking the road button ends that step. The iterators move to sequence 2 and
            // element 3, and the glow is removed.
            Assert.True(player.Click("HUD/roadButton"));
            player.Wait(0.5f);
            Assert.Equal(2, TutorialManager.Instance.SequenceIterator);
            Assert.Equal(3, TutorialManager.Instance.ElementIterator);
            Assert.Null(GamePlayer.Find("HUD/roadButton/GlowHighlighting(Clone)"));

            // The level editor opened after the tutorial runs no tutorial.
            LeaveToPlanetMenu(player);
            Assert.True(player.Click("ingameEditorButton"));
            // The editor counts as open only once its HUD exists and level loading has finished,
            // with up to 30 seconds allowed. Three more seconds pass before the test checks that
            // no tutorial manager or influencer is present.
            Assert.True(player.WaitUntil(() => Alvario.MyPlanetEarth.Interface.GUI.IngameLevelEditorHUD.Instance != null && LevelManager.Instance.LoadingFinished, 30f));
            player.Wait(3f);
            Assert.True(TutorialManager.Instance == null);
            Assert.DoesNotContain("InfluencerUI(Clone)", player.Screen());
        }, developmentBuild: true);

        [Fact]
        public void LowEcologyEventPlaysItsDialogueAndHousesWithoutJobsCallAnInfluencer() => Isolated.Run(() =>
        {
            using GamePlayer player = TestGame.StartNewGame();
            player.Wait(1f);
            // Ecology 250 starts event 2's dialogue. While it plays, a sequence runs, processes
            // are paused and the shop button is not interactable.
            GameManager.Instance.Ecology = 250f;
            Assert.True(player.WaitUntil(() => player.Screen().Contains("_text: \"Nature is suffering. Build cleaner and plant forests!\""), 5f));
            Assert.True(GameManager.Instance.SequenceManager.InSequence());
            Assert.True(ProcessManager.Instance.Paused);
            Assert.Contains("button HUD/shopButton (not interactable)", player.Screen());

            Assert.True(player.Click("HUD/dialogueUI/_continueButton"));
            Assert.True(player.WaitUntil(() => !GameManager.Instance.SequenceManager.InSequence(), 2f));
            // After continuing, sequence 2 and event 2 are finished but event 1 is not, and the
            // dialogue UI is gone.
            Assert.True(GameManager.Instance.SequenceManager.IsSequenceFinished(2));
            Assert.True(GameManager.Instance.EventManager.IsEventFinished(2));
            Assert.False(GameManager.Instance.EventManager.IsEventFinished(1));
            Assert.DoesNotContain("HUD/dialogueUI/", player.Screen());
            // Carriage returns are stripped so the newline after the shop button matches on any
            // line ending. The missing "(not interactable)" note shows the button is enabled
            // again.
            Assert.Contains("button HUD/shopButton\n", player.Screen().Replace("\r", ""));

            Town(player, 1);
            // A one-house town brings up the influencer that asks for workplaces. Clicking its
            // bubble dismisses it within a second.
            Assert.True(player.WaitUntil(() => player.Screen().Contains("speechBubbleText: \"More people live here than there are jobs. Build workplaces!\""), 3f));
            player.Wait(1f);
            Assert.True(player.Click("HUD/influencerUIPosition/InfluencerUI(Clone)/button"));
            player.Wait(1f);
            Assert.DoesNotContain("InfluencerUI(Clone)", player.Screen());
        });

        // An event triggered just before leaving (its action waits for the next tick, the settings menu pauses) stays
        // with its game: the next game neither plays its dialogue nor counts it as finished.
        [Fact]
        public void EventTriggeredJustBeforeLeavingDoesNotCarryIntoTheNextGame() => Isolated.Run(() =>
        {
            using GamePlayer player = TestGame.StartNewGame();
            player.Wait(1.3f);
            Place<Placeable>(player, "University", 5, -3);
            // Placing the university marks event 1 finished immediately, before the player leaves.
            Assert.True(GameManager.Instance.EventManager.IsEventFinished(1));
            LeaveToPlanetMenu(player);

            TestGame.ShowScenario(player);
            Assert.True(player.Click("Canvas/PlanetMenu/taskDisplayer/button"));
            TestGame.WaitForLevel(player);
            // After the scenario is started again from the task displayer and 3 seconds pass, no
            // sequence runs and event 1 reads unfinished.
            player.Wait(3f);
            Assert.False(GameManager.Instance.SequenceManager.InSequence());
            Assert.False(GameManager.Instance.EventManager.IsEventFinished(1));
        });

        [Fact]
        public void EventOnAnUpgradeOfABuildingBuiltWhilePlayingIsTriggered() => Isolated.Run(() =>
        {
            using GamePlayer player = TestGame.ShowScenario();
            // An extra event with Id 3 is added to the loaded event templates before the level
            // starts. It is limited to scenario 1, so the game that starts next includes it.
            GameEventsTemplate.GetConfigs().Add(new GameEventsTemplate { Id = 3, Name = "LumberjackUpgradedEvent", Condition = "upgrades_unlocked(1) > 0", Action = "start_sequence(1)", Scenarios = new[] { 1 } });
            Assert.True(player.Click("Canvas/PlanetMenu/taskDisplayer/button"));
            TestGame.WaitForLevel(player);
            player.Wait(1f);

            // The lumberjack is built during play. The event stays unfinished until upgrade config
            // 1 is unlocked on it and is finished right after, with no wait in between.
            var lumberjack = Place<Alvario.MyPlanetEarth.Interactables.Buildings.ResourceBuildings.Lumberjack>(player, "Lumberjack", 5, -3);
            Assert.False(GameManager.Instance.EventManager.IsEventFinished(3));
            lumberjack.UpgradeState.UnlockUpgrade(UpgradesTemplate.GetConfig(1));
            Assert.True(GameManager.Instance.EventManager.IsEventFinished(3));
        });

        [Fact]
        public void ReleaseBuildAsksItsQuestionsAtFiveMinutesAndTakesTheAnswersGroupByGroup() => Isolated.Run(() =>
        {
            using GamePlayer player = TestGame.StartNewGame();
            // With TotalGameTime at 299, the next second reaches 300, five minutes. The question
            // popup then appears and pauses the processes.
            GameManager.Instance.TotalGameTime = 299;
            Assert.True(player.WaitUntil(() => Object.FindObjectOfType<QuestionPopup>() != null, 2f));
            player.Wait(0.5f);
            Assert.True(ProcessManager.Instance.Paused);
            // Sending with nothing answered is refused with a fade-out message, and the popup
            // stays open.
            Assert.True(player.Click("QuestionPopup(Clone)/window/sendButton"));
            player.Wait(0.5f);
            Assert.Contains("FadeOutTextUI(Clone)/text: \"Please answer every question.\"", player.Screen());

            // Three groups are answered in turn. For each, the shown questions are counted, the
            // toggle Answer3#i is clicked for i from 1 to that count, and the answers are sent.
            // After the third group the popup is gone and the processes resume.
            for (int group = 1; group <= 3; group++)
            {
                int questions = Object.FindObjectsOfType<QuestionDisplayer>().Length;
                for (int i = 1; i <= questions; i++)
                {
                    Assert.True(player.Click("QuestionDisplayer(Clone)/toggleGroup/Answer3#" + i));
                }
                Assert.True(player.Click("QuestionPopup(Clone)/window/sendButton"));
                player.Wait(0.5f);
            }
            Assert.Null(Object.FindObjectOfType<QuestionPopup>());
            Assert.False(ProcessManager.Instance.Paused);
        });

        [Fact]
        public void ScriptConditionsOfTheDataRunLeftToRightAndBadScriptsAreRefused() => Isolated.Run(() =>
        {
            using GamePlayer player = TestGame.StartNewGame();
            // Run parses and executes a script. The results below are 1 for true and 0 for false.
            float Run(string script) => ScriptParser.Parse(script).Execute();

            // The condition of every scenario-1 event reports the observer types it depends on:
            // BUILDING for event 1 and ECOLOGY for the rest.
            foreach (GameEventsTemplate gameEvent in GameEventsTemplate.GetConfigsByScenario(1))
            {
                HashSet<EventObserverType> types = new HashSet<EventObserverType>();
                ScriptParser.Parse(gameEvent.Condition).GetEventObserverTypes(types);
                Assert.Contains(gameEvent.Id == 1 ? EventObserverType.BUILDING : EventObserverType.ECOLOGY, types);
            }
            HashSet<EventObserverType> percentageTypes = new HashSet<EventObserverType>();
            ScriptParser.Parse("$energy_percentage < 50 || $workplaces_percentage > 90").GetEventObserverTypes(percentageTypes);
            // The two percentage variables together bring in ENERGY, REQUIRED_ENERGY, WORKPLACES
            // and POPULATION. Superset also allows further types.
            Assert.Superset(new HashSet<EventObserverType> { EventObserverType.ENERGY, EventObserverType.REQUIRED_ENERGY, EventObserverType.WORKPLACES, EventObserverType.POPULATION }, percentageTypes);
            // The same condition gives 0 before Town and 1 after it, because building_count(29)
            // only becomes positive once the town stands.
            Assert.Equal(0f, Run("$money < 100000 && building_count(29) > 0"));
            Town(player, 1);
            Assert.Equal(1f, Run("$money < 100000 && building_count(29) > 0"));

            // && does not bind tighter than ||: "1 || 0 && 0" reads as (1 || 0) && 0 = 0, while
            // the parentheses give 1. == compares with a tolerance, so 2 == 2.005 is true.
            Assert.Equal(0f, Run("1 || 0 && 0"));
            Assert.Equal(1f, Run("1 || (0 && 0)"));
            Assert.Equal(1f, Run("2 == 2.005"));
            Assert.Equal(0f, Run("3 != 3"));
            // game_value('money') reads the current money, so >= the same amount is 1.
            Assert.Equal(1f, Run("game_value('money') >= " + GameManager.Instance.Money));
            // In this new game, neither sequence 1 nor event 1 has finished.
            Assert.Equal(0f, Run("sequence_finished(1) || event_finished(1)"));

            // Parsing is refused for an unknown function (its message contains "invalid
            // function"), for $happiness, for a quoted string as a building_count argument, and
            // for an operator with no right operand.
            Assert.Contains("invalid function", Assert.Throws<ParserException>(() => ScriptParser.Parse("unknown_count(1) > 0")).Message);
            Assert.Throws<ParserException>(() => ScriptParser.Parse("$happiness > 1"));
            Assert.Throws<ParserException>(() => ScriptParser.Parse("building_count('House')"));
            Assert.Throws<ParserException>(() => ScriptParser.Parse("1 >"));
        });

        // A street of roads with houses on its north side, placed as the shop's placement does once confirmed.
        private static void Town(GamePlayer player, int houses)
        {
            // Thirteen roads run from x = -6 to 6 at y = 0. Houses follow at y = 1, two apart from
            // x = -4, so five houses end at x = 4.
            for (int x = -6; x <= 6; x++)
            {
                Place<Placeable>(player, "Road", x, 0);
            }
            for (int i = 0; i < houses; i++)
            {
                Place<Placeable>(player, "House", -4 + 2 * i, 1);
            }
        }
    }
}
