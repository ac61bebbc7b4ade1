/*
 * Tests of the production economy: resource, production and energy buildings, the nuclear plant
 * with its trash depony, and house consumer requests. Most facts first call Town to lay a road
 * with a house and a wind power plant. They then buy or place a building by shop category and name
 * at a cell, open its popup by clicking its object path, choose a product, and check storages,
 * game values and money. Waits use WaitUntil with a time limit, often a template's Time plus one
 * second, so a cycle that never finishes fails the Assert.True on its result.
 */
using System.Linq;
using Alvario.MyPlanetEarth;
using Alvario.MyPlanetEarth.Configuration;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Enums;
using Alvario.MyPlanetEarth.Console;
using Alvario.MyPlanetEarth.Environment.World;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interactables.Buildings.EnergyBuildings;
using Alvario.MyPlanetEarth.Interactables.Buildings.ProductionBuildings;
using Alvario.MyPlanetEarth.Interactables.Buildings.RecyclingBuildings;
using Alvario.MyPlanetEarth.Interactables.Buildings.ResourceBuildings;
using Alvario.MyPlanetEarth.Interface;
using Alvario.MyPlanetEarth.Interface.Popups;
using Alvario.MyPlanetEarth.Manager;
using MyPlanetEarth.Player;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static MyPlanetEarth.Tests.TestGame;
using Object = UnityEngine.Object;

namespace MyPlanetEarth.Tests
{
    public class EconomyTests
    {
        [Fact]
        public void LumberjackNextToForestProducesWoodAndItsPinCollectsIntoGlobalStorage() => Isolated.Run(() =>
        {
            using GamePlayer player = TestGame.StartNewGame();
            Town(player);
            MapResource forest = Place<MapResource>(player, "Forest", 5, 5);
            Lumberjack lumberjack = Buy<Lumberjack>(player, "Resource", "Lumberjack", 2, 2);
            ResourceTemplate wood = ResourceTemplate.GetConfig(1);
            int stored = GlobalStorage.Instance.GetItemCountInStorage(wood);

            Assert.True(player.Click(GamePlayer.PathOf(lumberjack.gameObject)));
            Assert.True(player.WaitUntil(() => Object.FindObjectOfType<ResourceBuildingPopup>() != null, 2f));
            player.Wait(0.5f);
            Assert.Contains("ProductViewEntry(Clone)/_productName: \"Wood\"", player.Screen());
            Assert.True(player.Click("ProductViewEntry(Clone)/_productViewManagementSection/_productionButton"));
            Assert.Same(wood, lumberjack.ResourceTemplate);
            Assert.True(player.Click("ResourceBuildingPopup(Clone)/closeButton"));
            Pin pin = null;
            // Production is done when the lumberjack's collection pin appears, with up to 15
            // seconds allowed. By then one wood is in the building's own storage and the forest
            // has 19 left.
            Assert.True(player.WaitUntil(() => (pin = Object.FindObjectOfType<Pin>()) != null, 15f));
            Assert.Equal(1, lumberjack.Storage.GetItemCountInStorage(wood));
            Assert.Equal(19, forest.CurrentResourceAmount);

            // Clicking the pin moves the wood from the lumberjack's storage into global storage,
            // one in and one out.
            Assert.True(player.Click(GamePlayer.PathOf(pin.Button.gameObject)));
            Assert.Equal(stored + 1, GlobalStorage.Instance.GetItemCountInStorage(wood));
            Assert.Equal(0, lumberjack.Storage.GetItemCountInStorage(wood));
            Assert.True(player.Click("HUD/globalStorageButton"));
            player.Wait(0.5f);
            Assert.Contains("GlobalStorageViewEntry(Clone)/_itemCountText: \"" + (stored + 1) + "\"", player.Screen());

            // The lumberjack's shop plants forest patches on free cells: each place plants a new forest for its price, also
            // at the cell that the placement offers next (not again on the forest just planted).
            Assert.True(player.Click("GlobalStoragePopup(Clone)/closeButton"));
            player.Wait(0.5f);
            Assert.True(player.Click(GamePlayer.PathOf(lumberjack.gameObject)));
            Assert.True(player.WaitUntil(() => Object.FindObjectOfType<ResourceBuildingPopup>() != null, 2f));
            player.Wait(0.5f);
            int forests = GameManager.Instance.GameValues.Forest.GetValue();
            int money = GameManager.Instance.Money;
            // The shop buy is accepted once and then placed twice: Place puts one forest at (4,4),
            // and the extra placeButton click places another at the cell offered next. The count
            // rises by 2 and the money falls by two prices.
            Assert.True(player.Click("_resourceShopView/_buyButton"));
            player.Wait(1f);
            Assert.True(player.Click("BuyPopup(Clone)/acceptButton"));
            player.Wait(1.5f);
            Place(player, 4, 4);
            Assert.NotNull(At<MapResource>(4, 4));
            Assert.True(player.Click("HUD/navigationMenu/placeButton"));
            player.Wait(0.5f);
            Assert.Equal(forests + 2, GameManager.Instance.GameValues.Forest.GetValue());
            Assert.Equal(money - 2 * ForestPatch.Template.BuildPrice, GameManager.Instance.Money);
        });

        [Fact]
        public void PlantfarmHarvestsFromTheFieldBoughtInItsPopupAndAnIntensiveUpgradeSpeedsUpItsNextCycle() => Isolated.Run(() =>
        {
            using GamePlayer player = TestGame.StartNewGame();
            Town(player);
            Plantfarm farm = Buy<Plantfarm>(player, "Resource", "Plantfarm", 2, 2);
            ResourceTemplate wheat = ResourceTemplate.GetConfig(4);
            int money = GameManager.Instance.Money;
            Assert.True(player.Click(GamePlayer.PathOf(farm.gameObject)));
            Assert.True(player.WaitUntil(() => Object.FindObjectOfType<ResourceBuildingPopup>() != null, 2f));
            player.Wait(0.5f);
            // The field is bought through the farm's popup and placed at (2,4). Quit ends
            // placement, so the farm has exactly one field and one field price is taken.
            Assert.True(player.Click("_resourceShopView/_buyButton"));
            player.Wait(1f);
            Assert.True(player.Click("BuyPopup(Clone)/acceptButton"));
            player.Wait(1.5f);
            Place(player, 2, 4);
            Assert.True(player.Click("HUD/navigationMenu/quitButton"));
            player.Wait(0.5f);
            Assert.Single(farm.Fields);
            Assert.Equal(money - farm.FieldTemplate.BuildPrice, GameManager.Instance.Money);

            Assert.True(player.Click(GamePlayer.PathOf(farm.gameObject)));
            Assert.True(player.WaitUntil(() => Object.FindObjectOfType<ResourceBuildingPopup>() != null, 2f));
            player.Wait(0.5f);
            Assert.Contains("ProductViewEntry(Clone)/_productName: \"Wheat\"", player.Screen());
            Assert.True(player.Click("ProductViewEntry(Clone)/_productViewManagementSection/_productionButton"));
            Assert.Same(wheat, farm.ResourceTemplate);
            Assert.True(player.Click("ResourceBuildingPopup(Clone)/closeButton"));
            // The limit is the wheat's own Time plus one second, so the first harvest must arrive
            // in about one cycle.
            Assert.True(player.WaitUntil(() => farm.Storage.GetItemCountInStorage(wheat) == 1, wheat.Time + 1f));

            // Intensive planting, bought while the wheat grows, gives the next cycle its shorter time (the time was only
            // read when a product was chosen, so the farm kept its old pace until then, and took the new one after a reload).
            farm.UpgradeState.UnlockUpgrade(UpgradesTemplate.GetConfig(2));
            Assert.True(player.WaitUntil(() => farm.Storage.GetItemCountInStorage(wheat) == 2, wheat.Time + 1f));
            Assert.Equal(wheat.TimeIntensive, farm.ResourceBuildingProcess.StartValue);
        });

        [Fact]
        public void SawMillTurnsWoodIntoPlanksAndStoppingRefundsTheRunningCycle() => Isolated.Run(() =>
        {
            using GamePlayer player = TestGame.StartNewGame();
            Town(player);
            SawMill sawMill = Buy<SawMill>(player, "Production", "SawMill", -4, -1);
            ResourceTemplate wood = ResourceTemplate.GetConfig(1);
            ProductsTemplate planks = ProductsTemplate.GetConfig(20);
            int stored = GlobalStorage.Instance.GetItemCountInStorage(wood);

            Assert.True(player.Click(GamePlayer.PathOf(sawMill.gameObject)));
            Assert.True(player.WaitUntil(() => Object.FindObjectOfType<ProductionBuildingPopup>() != null, 2f));
            player.Wait(0.5f);
            Assert.True(player.Click("ProductViewEntry(Clone)/_productViewManagementSection/_productionButton"));
            Assert.Same(planks, sawMill.ProductTemplate);
            player.Wait(1f);
            Assert.True(sawMill.IsProducing());
            // Starting planks takes 2 wood from global storage at once.
            Assert.Equal(stored - 2, GlobalStorage.Instance.GetItemCountInStorage(wood));
            Assert.True(player.WaitUntil(() => sawMill.Storage.GetItemCountInStorage(planks) == 1, 12f));

            // The next cycle took its wood; stopping it gives the wood back and the mill sleeps.
            player.Wait(1f);
            Assert.True(sawMill.IsProducing());
            // After the first plank the next cycle has already taken 2 more wood, 4 in total, and
            // the button offers Cancel.
            Assert.Equal(stored - 4, GlobalStorage.Instance.GetItemCountInStorage(wood));
            Assert.Contains("_productionButtonText: \"Cancel\"", player.Screen());
            Assert.True(player.Click("ProductViewEntry(Clone)/_productViewManagementSection/_productionButton"));
            Assert.False(sawMill.IsProducing());
            Assert.True(sawMill.IsUserPaused());
            // Cancelling refunds only the running cycle's 2 wood, and the mill is left user-paused
            // rather than condition-paused.
            Assert.Equal(stored - 2, GlobalStorage.Instance.GetItemCountInStorage(wood));

            // Intensive farming, bought while the cows grow, gives the next cycle its shorter time.
            AnimalFarm farm = Place<AnimalFarm>(player, "AnimalFarm", 2, 2);
            // Four of resource 4, the wheat of the plantfarm test, are added so the animal farm
            // has its input before the cows are chosen.
            GlobalStorage.Instance.AddToStorage(ResourceTemplate.GetConfig(4), 4);
            ProductsTemplate cows = ProductsTemplate.GetConfig(23);
            farm.SetItem(cows);
            player.Wait(1f);
            Assert.True(farm.IsProducing());
            // Upgrade 18 is unlocked during the first cows cycle. The next cycle's StartValue must
            // equal TimeIntensive.
            farm.UpgradeState.UnlockUpgrade(UpgradesTemplate.GetConfig(18));
            Assert.True(player.WaitUntil(() => farm.Storage.GetItemCountInStorage(cows) == 1, cows.Time + 1f));
            Assert.Equal(cows.TimeIntensive, farm.ProductionProcess.StartValue);

            // The mill's pin names the missing wood, and then the energy shortage that comes on top of it.
            GlobalStorage.Instance.RemoveFromStorage(wood, GlobalStorage.Instance.GetItemCountInStorage(wood));
            sawMill.SetItem(planks);
            player.Wait(1f);
            Assert.True(EventSystem.Click(sawMill.ProblemPin.transform.Find("button").gameObject));
            Assert.True(player.WaitUntil(() => player.Screen().Contains("FadeOutText(Clone)/text: \"Wood Missing\""), 1f));
            // Town's wind power plant stands at (-1,1). Deleting it adds NoEnergy on top of
            // NoResource, and the pin then reports the energy shortage.
            At<WindPowerPlant>(-1, 1).Delete();
            player.Wait(1f);
            Assert.True(sawMill.IsConditionPaused(Building.PauseConditions.NoEnergy) && sawMill.IsConditionPaused(Building.PauseConditions.NoResource));
            Assert.True(EventSystem.Click(sawMill.ProblemPin.transform.Find("button").gameObject));
            Assert.True(player.WaitUntil(() => player.Screen().Contains("FadeOutText(Clone)/text: \"Not enough energy\""), 1f));
        });

        [Fact]
        public void EnergyPlantsRaiseTheEnergyValueAndTheFuelledOneBurnsItsResourceUntilStopped() => Isolated.Run(() =>
        {
            using GamePlayer player = TestGame.StartNewGame();
            Town(player);
            GameValues values = GameManager.Instance.GameValues;
            // Town's wind power plant alone gives an energy value of 20.
            Assert.Equal(20, values.Energy.GetValue());

            ResourceTemplate wood = ResourceTemplate.GetConfig(1);
            int stored = GlobalStorage.Instance.GetItemCountInStorage(wood);
            ProductEnergyBuilding plant = Buy<ProductEnergyBuilding>(player, "Energy", "WoodPowerPlant", -4, -1);
            player.Wait(2f);
            // The wood plant adds 25, bringing the value to 45.
            Assert.Equal(45, values.Energy.GetValue());
            // One wood burns for its time (the first one burned out within a second, and a second one was taken).
            int burning = GlobalStorage.Instance.GetItemCountInStorage(wood);
            Assert.Equal(stored - 1, burning);
            player.Wait(20f);
            // Twenty more seconds burn exactly one more wood.
            Assert.Equal(burning - 1, GlobalStorage.Instance.GetItemCountInStorage(wood));

            // Stopped in its popup, the plant gives no energy.
            Assert.True(player.Click(GamePlayer.PathOf(plant.gameObject)));
            Assert.True(player.WaitUntil(() => Object.FindObjectOfType<ProductEnergyBuildingPopup>() != null, 2f));
            player.Wait(0.5f);
            Assert.True(player.Click("EnergyProductViewEntry(Clone)/_energyResourceManagementSection/_productionButton"));
            Assert.True(plant.IsUserPaused());
            // A user pause drops the energy back to Town's 20.
            Assert.Equal(20, values.Energy.GetValue());
        });

        [Fact]
        public void NuclearPlantRunsOnlyWithAtomicDeponySpaceAndFillsItWithNuclearTrash() => Isolated.Run(() =>
        {
            using GamePlayer player = TestGame.StartNewGame();
            Town(player);
            Place<House>(player, "House", -5, 1);
            // Technologies with Id up to 2 are unlocked directly so the nuclear plant and its
            // depony can be bought and placed.
            foreach (TechnologiesTemplate technology in Config.Instance.GetConfigs<TechnologiesTemplate>((int)ESubconfigID.Technologies).Where(t => t.Id <= 2))
            {
                GameManager.Instance.TechnologyUpgrades.UnlockTechnology(technology);
            }
            ResourceTemplate uranium = ResourceTemplate.GetConfig(8);
            // Two uranium are stored, so a pause below can only come from the missing depony, not
            // from missing fuel.
            GlobalStorage.Instance.AddToStorage(uranium, 2);
            AtomPowerPlant plant = Buy<AtomPowerPlant>(player, "Energy", "AtomPowerPlant", -4, -1);
            player.Wait(1f);
            // Without a depony the plant pauses for NoAtomicTrashSpace and adds no energy.
            Assert.True(plant.IsConditionPaused(Building.PauseConditions.NoAtomicTrashSpace));
            Assert.Equal(20, GameManager.Instance.GameValues.Energy.GetValue());

            // The plant's popup links to the shop with the atomic depony selected, and its buy button buys that one.
            Assert.True(player.Click(GamePlayer.PathOf(plant.gameObject)));
            Assert.True(player.WaitUntil(() => Object.FindObjectOfType<ProductEnergyBuildingPopup>() != null, 2f));
            player.Wait(0.5f);
            Assert.True(player.Click("_energyResourceManagementSection/_shopButton"));
            player.Wait(1f);
            Assert.Contains("ShopPopup(Clone)/_shopInfoView/_headerText: \"Atomic Trash Depony\"", player.Screen());
            // The shop opened from the plant's popup already shows the depony, so its button buys
            // that building, which is then placed at (0,-1).
            Assert.True(player.Click("ShopPopup(Clone)/_shopInfoView/_button"));
            player.Wait(1f);
            Place(player, 0, -1);
            Assert.IsType<AtomicTrashDepony>(At<Building>(0, -1));
            player.Wait(3f);
            Assert.False(plant.IsPaused());
            // Once the depony exists the plant runs and the value is 120, 100 above Town's 20, and
            // some uranium is consumed.
            Assert.Equal(120, GameManager.Instance.GameValues.Energy.GetValue());
            Assert.True(GlobalStorage.Instance.GetItemCountInStorage(uranium) < 2);
            float trash = GameManager.Instance.GameValues.NuclearTrash.Value;
            player.Wait(4f);
            // Over four seconds nuclear trash must rise by 2, within 0.01.
            Assert.Equal(trash + 2f, GameManager.Instance.GameValues.NuclearTrash.Value, 0.01f);
        });

        [Fact]
        public void HouseConsumerRequestSolvedFromStoragePaysAndCountsAsSolvedAndItsPopupUpgradesTheHouse() => Isolated.Run(() =>
        {
            using GamePlayer player = TestGame.StartNewGame();
            // The console command is called directly instead of typed; the fact runs with
            // developmentBuild true.
            DeveloperConsole.Instance.Execute("debug CONSUMER_REQUESTS");
            Town(player);
            House house = BuildingManager.Instance.GetHouses().Single();
            // Town's one house gives a population of 10.
            Assert.Equal(10, GameManager.Instance.GameValues.Population.GetValue());
            Assert.True(player.WaitUntil(() => house.PopulationNeedPin != null, 5f));
            House.PopulationNeed need = house.CurrentNeed;
            // Exactly the requested amount of the needed item is put into global storage, so
            // solving the request empties it again.
            GlobalStorage.Instance.AddToStorage(need.itemTemplate, need.ItemCount);

            // The market hall's consumer requests list the request with its item and amount.
            Place<Building>(player, "TradingHall", 2, 1);
            Assert.True(player.Click("HUD/importExportButton"));
            Assert.True(player.WaitUntil(() => Object.FindObjectOfType<MarketHallPopup>() != null, 2f));
            Assert.True(player.Click("MarketHallPopup(Clone)/_pageTabGroup/ConsumerRequests/_button"));
            string requests = player.Screen();
            Assert.Contains($"_ingredientViewEntry/_productName: \"{TranslationManager.Instance.GetTranslation(need.itemTemplate.Name)}\"", requests);
            // The required amount is rendered with a trailing slash, as "count/".
            Assert.Contains($"_ingredientViewEntry/_requiredAmountText: \"{need.ItemCount}/\"", requests);
            Assert.True(player.Click("MarketHallPopup(Clone)/closeButton"));
            player.Wait(0.5f);

            int money = GameManager.Instance.Money;
            int stored = GlobalStorage.Instance.GetItemCountInStorage(need.itemTemplate);

            Assert.True(player.Click(GamePlayer.PathOf(house.PopulationNeedPin.SolvableButton.gameObject)));
            Assert.True(player.WaitUntil(() => Object.FindObjectOfType<ConsumePopup>() != null, 2f));
            player.Wait(0.5f);
            Assert.True(player.Click("ConsumePopup(Clone)/acceptButton/_button"));
            // Solving pays RewardMoney for each item, so 3 items at 5 each add 15. It removes the
            // items, records the same need object as the only solved one, clears CurrentNeed and
            // starts the house's idle process.
            Assert.Equal(money + need.ItemCount * need.Template.RewardMoney, GameManager.Instance.Money);
            Assert.Equal(stored - need.ItemCount, GlobalStorage.Instance.GetItemCountInStorage(need.itemTemplate));
            Assert.Same(need, GameManager.Instance.PopulationNeeds.SolvedPopulationNeeds.Single());
            Assert.Null(house.CurrentNeed);
            Assert.NotNull(house.PopulationIdleProcess);

            Assert.True(player.Click(GamePlayer.PathOf(house.gameObject)));
            Assert.True(player.WaitUntil(() => Object.FindObjectOfType<HousePopup>() != null, 2f));
            player.Wait(0.5f);
            Assert.Contains("HousePopup(Clone)/_pageTabGroup/_content/HouseContentPage(Clone)/_satisfactionText: ", player.Screen());

            // Its popup's upgrades turn it into a Medium House, then a Big House.
            foreach ((string step, int population) in new[] { ("Step1", 20), ("Step2", 40) })
            {
                Assert.True(player.Click("HousePopup(Clone)/_pageTabGroup/Upgrades/_button"));
                Assert.True(player.Click(step + "/_contentLayout/UpgradeElement(Clone)/_icon/_button"));
                player.Wait(1f);
                Assert.True(player.Click("UpgradeUnlockPopup(Clone)/_infoButton/_button"));
                Assert.True(player.WaitUntil(() => GameManager.Instance.GameValues.Population.GetValue() == population, 2f));
            }
            Assert.Contains("HousePopup(Clone)/_header: \"Big House\"", player.Screen());
        }, developmentBuild: true);

        // A road with a house and a wind power plant beside it: people to work and energy to run what the test places next.
        private static void Town(GamePlayer player)
        {
            // Road on y = 0 from x = -6 to 6, thirteen cells. The house at (-3,1) and the plant at
            // (-1,1) border it, and the tests place their buildings along the same road.
            for (int x = -6; x <= 6; x++)
            {
                Place<Placeable>(player, "Road", x, 0);
            }
            Place<House>(player, "House", -3, 1);
            Place<WindPowerPlant>(player, "WindPowerPlant", -1, 1);
        }

        // Shop: the category's tab, the building's item, its buy button, then its cell clicked and placed.
        private static T Buy<T>(GamePlayer player, string category, string name, int x, int y) where T : Building
        {
            // Buys by shop category and name, places on the cell, and returns what At finds there
            // as T.
            TestGame.Buy(player, category, name);
            Place(player, x, y);
            return At<T>(x, y);
        }
    }
}
