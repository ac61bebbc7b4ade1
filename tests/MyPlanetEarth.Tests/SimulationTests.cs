/*
 * Plays a freshly started game through a GamePlayer to check simulation behaviour end to end:
 * trading in the market hall, trash collection and disposal, recycling-factory upgrades that
 * depend on a technology, university research unlocking shop items, the per-tick impact loop and
 * the townhall statistics views. Each test runs inside Isolated.Run and starts its own game with a
 * using-scoped player, so the player is disposed when the test ends. Buildings are placed through
 * TestGame.Place, and the rest is done by clicking hierarchy paths or by calling the singleton
 * managers directly. Every WaitUntil has a timeout in seconds and is wrapped in Assert.True, so a
 * condition that never comes true fails the test instead of stalling it.
 */
using System.Linq;
using Alvario.MyPlanetEarth;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Grids;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interactables.Buildings.RecyclingBuildings;
using Alvario.MyPlanetEarth.Interface;
using Alvario.MyPlanetEarth.Interface.GUI;
using Alvario.MyPlanetEarth.Interface.Popups;
using Alvario.MyPlanetEarth.Interface.Popups.Helper;
using Alvario.MyPlanetEarth.Interface.Popups.Helper.Upgrades;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Upgrades;
using Alvario.MyPlanetEarth.Utility;
using MyPlanetEarth.Player;
using TMPro;
using UnityEngine;
using Xunit;
using static MyPlanetEarth.Tests.TestGame;
using Object = UnityEngine.Object;

namespace MyPlanetEarth.Tests
{
    public class SimulationTests
    {
        /// <summary>
        /// Looks up a child of the popup by a slash-separated transform path and returns the text
        /// of its TMP_Text. If the child is missing, Find yields null and the chained call throws,
        /// which fails the test at that lookup.
        /// </summary>
        private static string Text(GameObject popup, string path) => popup.transform.Find(path).GetComponent<TMP_Text>().text;

        [Fact]
        public void ImportOfferBoughtInTheMarketHallTakesMoneyAndAddsTheItemWithItsImpact() => Isolated.Run(() =>
        {
            using GamePlayer player = TestGame.StartNewGame();
            // The trading hall is placed before the HUD import/export button is clicked, so the
            // offers the test waits for belong to a hall that stands.
            Place<Building>(player, "TradingHall", -2, 5);
            Assert.True(player.Click("HUD/importExportButton"));
            MarketHallTradeDisplayer offer = null;
            // The assignment inside the lambda keeps the first displayer found, so offer holds it
            // once the wait succeeds. The wait polls for up to 2 seconds.
            Assert.True(player.WaitUntil(() => (offer = Object.FindObjectsOfType<MarketHallTradeDisplayer>().FirstOrDefault()) != null, 2f));
            // The first import trade is taken as the offer on screen. The next line ties the two
            // together by finding that trade's price, followed by a space, in the offer's price
            // text.
            Trade trade = TradingManager.Instance.Trades.GetValues(TradeType.IMPORT)[0];
            Assert.Contains(trade.GetPrice(TradeType.IMPORT) + " ", offer.transform.Find("priceText").GetComponent<TMP_Text>().text);

            // PathOf builds the hierarchy path of the chosen offer, so its child button can be
            // clicked through the same path-based Click that the HUD uses.
            Assert.True(player.Click(GamePlayer.PathOf(offer.gameObject) + "/button"));
            Assert.True(player.WaitUntil(() => Object.FindObjectOfType<TradePopup>() != null, 2f));
            // Money, price and stock are read after the popup is open and just before the accept
            // click, so the assertions below measure only that click's effect.
            int money = GameManager.Instance.Money;
            int price = trade.GetPrice(TradeType.IMPORT);
            int stock = GlobalStorage.Instance.GetItemCountInStorage(trade.item);
            Assert.True(player.Click("TradePopup(Clone)/acceptButton/_button"));

            // Accepting an import debits the price, adds itemAmount units of the item and raises
            // the trade's import price. For example, with 1000 money and a price of 200, money
            // becomes 800 and the next GetPrice returns more than 200.
            Assert.Equal(money - price, GameManager.Instance.Money);
            Assert.Equal(stock + trade.itemAmount, GlobalStorage.Instance.GetItemCountInStorage(trade.item));
            Assert.True(trade.GetPrice(TradeType.IMPORT) > price);
            // Event records are filed as several values per int key. Flattening the values of
            // every key finds the import-accepted record under whatever key it sits, and that
            // record's impact must lower both ecology and economy.
            Cabinet<int, EventDataRecord> records = GameManager.Instance.DataRecorder.DataRecords.EventRecords;
            Assert.Contains(records.GetKeys().SelectMany(records.GetValues),
                r => r.Type == EventDataRecordType.IMPORT_TRADE_ACCEPTED && r.Impact.ecology < 0f && r.Impact.economy < 0f);
        });

        [Fact]
        public void WorldTrashPilesUpInContainersUntilAWorkingDeponyTakesIt() => Isolated.Run(() =>
        {
            using GamePlayer player = TestGame.StartNewGame();
            // A row of seven roads, x from -3 to 3 at y = 7, is laid before the townhall, the
            // house and the depony are placed around it.
            for (int x = -3; x <= 3; x++)
            {
                Place<Building>(player, "Road", x, 7);
            }
            Place<Building>(player, "Townhall", -2, 5);
            GameValues values = GameManager.Instance.GameValues;
            // Before any depony exists, world trash must rise above 0.15 within 5 seconds, and the
            // grid's world trash must hold at least one container.
            Assert.True(player.WaitUntil(() => values.WorldTrash.GetValue() > 0.15f, 5f));
            Assert.NotEmpty(BaseGrid.Instance.WorldTrash.ContainerList);

            // Once a house and a depony are added, disposed trash must pass 0.15 within 3 seconds.
            // World trash then drops to exactly 0, the containers are gone and the disposed-trash
            // capacity reads 200.
            Place<Building>(player, "House", 1, 6);
            Place<Building>(player, "TrashDepony", -2, 8);
            Assert.True(player.WaitUntil(() => values.DisposedTrash.Value > 0.15f, 3f));
            Assert.Equal(0f, values.WorldTrash.GetValue());
            Assert.Empty(BaseGrid.Instance.WorldTrash.ContainerList);
            Assert.Equal(200f, values.DisposedTrashCapacity.GetValue());
        });

        [Fact]
        public void RecyclingFactoryAutoCollectNeedsItsTechnologyThenSendsRecycledItemsToGlobalStorage() => Isolated.Run(() =>
        {
            using GamePlayer player = TestGame.StartNewGame();
            // Sixteen roads span x = -6 to 9 at y = 7. Four houses, a wind power plant and a
            // depony are placed along them around the factory at (1, 8).
            for (int x = -6; x <= 9; x++)
            {
                Place<Building>(player, "Road", x, 7);
            }
            for (int x = 4; x <= 7; x++)
            {
                Place<Building>(player, "House", x, 8);
            }
            Place<Building>(player, "WindPowerPlant", 8, 8);
            Place<Building>(player, "TrashDepony", -5, 8);
            RecyclingFactory factory = Place<RecyclingFactory>(player, "RecyclingFactory", 1, 8);
            // The factory must hold one stored item within 12 seconds, so the later auto-collect
            // has something to send away.
            Assert.True(player.WaitUntil(() => factory.Storage.CurrentStorage == 1, 12f));

            // ShowUI is called directly on the factory instead of clicking the building to open
            // its popup.
            factory.ShowUI();
            Assert.True(player.WaitUntil(() => Object.FindObjectOfType<RecyclingFactoryPopup>() != null, 2f));
            Assert.True(player.Click("RecyclingFactoryPopup(Clone)/_pageTabGroup/Upgrades/_button"));
            // Single finds the one UpgradeElement whose data id is 12 and fails if there is none
            // or more than one. Its icon button is clicked by object through EventSystem.Click,
            // not by path.
            GameObject autoCollect = Object.FindObjectsOfType<UpgradeElement>().Single(e => e.Data.Id == 12).transform.Find("_icon/_button").gameObject;
            int money = GameManager.Instance.Money;
            Assert.True(UnityEngine.EventSystems.EventSystem.Click(autoCollect));
            Assert.True(player.WaitUntil(() => Object.FindObjectOfType<UpgradeUnlockPopup>() != null, 2f));
            // Confirming before the technology is researched must leave money unchanged and the
            // AUTO_COLLECT feature locked.
            Assert.True(player.Click("UpgradeUnlockPopup(Clone)/_infoButton/_button"));
            Assert.Equal(money, GameManager.Instance.Money);
            Assert.False(factory.UpgradeState.IsFeatureUnlocked(UpgradeConfigToken.UpgradeTargetToken.AUTO_COLLECT));
            Assert.True(player.Click("UpgradeUnlockPopup(Clone)/closeButton"));
            // The popup is closed and half a second passes before the same icon is clicked again.
            player.Wait(0.5f);

            // Unlocking technology config 3 directly is the only change before the second,
            // otherwise identical purchase. That purchase succeeds: money drops by the price of
            // upgrade config 12, and AUTO_COLLECT becomes unlocked.
            GameManager.Instance.TechnologyUpgrades.UnlockTechnology(TechnologiesTemplate.GetConfig(3));
            Assert.True(UnityEngine.EventSystems.EventSystem.Click(autoCollect));
            Assert.True(player.WaitUntil(() => Object.FindObjectOfType<UpgradeUnlockPopup>() != null, 2f));
            Assert.True(player.Click("UpgradeUnlockPopup(Clone)/_infoButton/_button"));
            Assert.Equal(money - UpgradesTemplate.GetConfig(12).Price, GameManager.Instance.Money);
            Assert.True(factory.UpgradeState.IsFeatureUnlocked(UpgradeConfigToken.UpgradeTargetToken.AUTO_COLLECT));

            // With auto-collect on, TotalClaimed must grow past its current value within 12
            // seconds, leaving the factory's storage at 0.
            int claimed = factory.TotalClaimed;
            Assert.True(player.WaitUntil(() => factory.TotalClaimed > claimed, 12f));
            Assert.Equal(0, factory.Storage.CurrentStorage);
        });

        /// <summary>
        /// Opens the shop, switches to the Social category, reads the Locked flag of the one
        /// ShopItem whose template has the given name, and closes the shop again. Callers can
        /// therefore compare the flag before and after a change. The half-second waits let the
        /// category content appear and the popup close before the next lookup or click.
        /// </summary>
        private static bool ShopShowsLocked(GamePlayer player, string building)
        {
            Assert.True(player.Click("HUD/shopButton"));
            Assert.True(player.WaitUntil(() => Object.FindObjectOfType<ShopPopup>() != null, 2f));
            Assert.True(player.Click("ShopPopup(Clone)/itemCategories/Social"));
            player.Wait(0.5f);
            bool locked = Object.FindObjectsOfType<ShopItem>().Single(i => i.Template.Name == building).Locked;
            Assert.True(player.Click("ShopPopup(Clone)/closeButton"));
            player.Wait(0.5f);
            return locked;
        }

        [Fact]
        public void TechnologyResearchedAtTheUniversityUnlocksItsBuildingInTheShop() => Isolated.Run(() =>
        {
            using GamePlayer player = TestGame.StartNewGame();
            Place<Building>(player, "University", -2, 5);
            player.Wait(1f);
            // A dialogue sequence may be running after the university is placed. Up to five
            // continue clicks, one second apart, end it before the shop is used, and the loop
            // stops early as soon as no sequence runs.
            for (int i = 0; i < 5 && GameManager.Instance.SequenceManager.InSequence(); i++)
            {
                player.Click("HUD/dialogueUI/_continueButton");
                player.Wait(1f);
            }
            // In the shop the trading hall starts out locked, which is the baseline for the final
            // assertion.
            Assert.True(ShopShowsLocked(player, "TradingHall"));

            Assert.True(player.Click("HUD/technologyButton"));
            Assert.True(player.WaitUntil(() => Object.FindObjectOfType<UniversityPopup>() != null, 2f));
            Assert.True(player.Click("UniversityPopup(Clone)/_pageTabGroup/Industry/_button"));
            UpgradeElement technology = Object.FindObjectsOfType<UpgradeElement>().Single(e => e.Data.Id == 5);
            Assert.True(UnityEngine.EventSystems.EventSystem.Click(technology.transform.Find("_icon/_button").gameObject));
            Assert.True(player.WaitUntil(() => Object.FindObjectOfType<UpgradeUnlockPopup>() != null, 2f));
            // Money is read after the unlock popup opens, so the debit checked below comes only
            // from the confirm click and equals the price of technology config 5.
            int money = GameManager.Instance.Money;
            Assert.True(player.Click("UpgradeUnlockPopup(Clone)/_infoButton/_button"));

            Assert.Equal(money - TechnologiesTemplate.GetConfig(5).Price, GameManager.Instance.Money);
            Assert.True(GameManager.Instance.TechnologyUpgrades.IsTechnologyUnlocked(5));
            Assert.True(player.Click("UniversityPopup(Clone)/closeButton"));
            player.Wait(0.5f);
            // After the research and the closing of the university popup, the same shop lookup
            // reports the trading hall unlocked.
            Assert.False(ShopShowsLocked(player, "TradingHall"));
        });

        [Fact]
        public void ImpactLoopMovesTheValuesEachTickAndTheHudAndTickerShowThem() => Isolated.Run(() =>
        {
            using GamePlayer player = TestGame.StartNewGame();
            GameManager game = GameManager.Instance;
            int time = game.TotalGameTime;
            float ecology = game.Ecology;
            // The test waits until TotalGameTime is exactly one second past the reading, so
            // exactly one impact tick lies between the two ecology values.
            Assert.True(player.WaitUntil(() => game.TotalGameTime == time + 1, 2f));

            Assert.NotEqual(ecology, game.Ecology);
            // The ecology change over that tick equals the sum of the BNE impacts' ecology values,
            // each passed through Truncate, compared to two decimal places.
            Assert.Equal(ecology + game.BNEImpacts.GetImpacts().Sum(i => i.ecology.Truncate()), game.Ecology, 2);
            // The unused-space impact is the unused space multiplied by the ecology factor of
            // environment impact config 1. For example, an unused space of 40 with a factor of 0.5
            // gives 20.
            Assert.Equal(game.BNEImpacts.UnusedSpace * EnvironmentImpactsTemplate.GetConfig(1).ImpactEcology, game.BNEImpacts.UnusedSpaceImpact.ecology, 2);
            player.Wait(3f);
            // After three more seconds, the HUD money text equals Money's plain ToString, and the
            // ecology trend arrow of the BNE ticker shows the positive colour.
            Assert.Equal(game.Money.ToString(), GamePlayer.Find("HUD/moneyDisplayer/valueText").GetComponent<TMP_Text>().text);
            Assert.Equal(Colors.GetPositiveColor(), GamePlayer.Find("HUD/bneTicker/_ecologyTrendDisplay/_image").GetComponent<UnityEngine.UI.Image>().color);
        });

        [Fact]
        public void TownhallPopupShowsTheRecordedStatistics() => Isolated.Run(() =>
        {
            using GamePlayer player = TestGame.StartNewGame();
            // Eleven seconds of play must produce at least one interval impact record.
            player.Wait(11f);
            Assert.NotEmpty(GameManager.Instance.DataRecorder.DataRecords.IntervalImpactRecords);
            // 150 seconds is 2.5 minutes, which the lifetime text below shows as 2.
            GameManager.Instance.TotalGameTime = 150;

            // The statistics button, in the colour (0, 237, 255) of a button whose building stands, opens the scenario's own townhall;
            // the planet's lifetime counts the game's seconds in minutes.
            Assert.Equal((Color)new Color32(0, 237, 255, 255), HUD.Instance.StatisticButton.GetComponent<UnityEngine.UI.Image>().color);
            Assert.True(player.Click("HUD/statisticButton"));
            Assert.True(player.WaitUntil(() => Object.FindObjectOfType<TownhallStatisticsView>() != null, 2f));
            GameObject view = Object.FindObjectOfType<TownhallStatisticsView>().gameObject;
            Assert.Equal("The planet has lived for 2 minutes", Text(view, "_planetLifetimeText"));
            // The ecology share is GetPercentage times 100, passed through Format, with a % sign
            // appended.
            Assert.Equal($"{(BNEType.ECOLOGY.GetPercentage() * 100f).Format()}%", Text(view, "_statisticsBNEDisplay/_ecologyDisplay/_percentage"));
            // The trash label must contain the current world trash written with two decimals.
            Assert.Contains(GameManager.Instance.GameValues.WorldTrash.GetValue().ToString("0.00"), Text(view, "_statisticsDisplay/Trash/_label"));
            Assert.True(player.Click("TownhallPopup(Clone)/_pageTabGroup/Impacts/_button"));
            Assert.Contains("_detailsView/Social/TownhallImpactsDetailsEntry(Clone)/_name: \"Townhall\"", player.Screen());

            // Waiting exactly one StatisticsIntervalTime must add exactly one statistics interval.
            int intervals = StatisticsManager.Instance.StatisticsIntervals.Count;
            player.Wait(StatisticsManager.StatisticsIntervalTime);
            Assert.Equal(intervals + 1, StatisticsManager.Instance.StatisticsIntervals.Count);
            // The graph's details sum up the impacts of a sampled minute; its marks count the game's minutes (no fifth one yet).
            Assert.True(player.Click("TownhallPopup(Clone)/_pageTabGroup/Graph/_button"));
            // Game time is checked to be under 300 seconds first, so the missing 5' mark depends
            // only on elapsed time.
            Assert.True(GameManager.Instance.TotalGameTime < 300);
            Assert.DoesNotContain("_units/_content/_unitPrefab(Clone): \"5'\"", player.Screen());
            // The ecology sum in the graph details must not read "0".
            Assert.NotEqual("0", Text(Object.FindObjectOfType<TownhallGraphDetailsView>().gameObject, "_summaryDisplay/Ecology/_valueText"));

            // Five sampled minutes: the left arrow scrolls the graph back; a press on the graph (its printed rectangle
            // (-50, -50) to (50, 50), units 5 wide after two) picks the minute under it, and the details follow.
            GameObject page = Object.FindObjectOfType<TownhallGraphDetailsView>().transform.parent.gameObject;
            BNETicker graph = page.GetComponentInChildren<BNETicker>();
            // The left scroll button is allowed up to 120 seconds to appear. After it is clicked,
            // the graph's ScrollPosition must fall below 0.5 within 2 seconds.
            Assert.True(player.WaitUntil(() => GamePlayer.Find("_detailedTicker/_leftScrollButton") != null, 120f));
            Assert.True(player.Click("_detailedTicker/_leftScrollButton"));
            Assert.True(player.WaitUntil(() => graph.ScrollPosition < 0.5f, 2f));
            Assert.Contains("_townhallGraphView/_graph: (-50, -50) to (50, 50)", player.Screen());
            // The ecology value is read before the press, so the change the press causes can be
            // detected.
            string ecology = Text(page, "_townhallGraphDetailsView/_summaryDisplay/Ecology/_valueText");
            // A press and release at (22, 0) falls inside the graph's printed rectangle, selects
            // the sample labelled Minute 3 and updates the details' ecology value.
            player.Run("mouse 22 0 down");
            player.Run("mouse 22 0 up");
            Assert.Equal("Minute 3", Text(page, "_townhallGraphView/_graph/_detailedTicker/_currentSampleText"));
            Assert.NotEqual(ecology, Text(page, "_townhallGraphDetailsView/_summaryDisplay/Ecology/_valueText"));
        });
    }
}
