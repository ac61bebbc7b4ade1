/*
 * Tests that play the game through a GamePlayer to check camera control, buying and placing
 * buildings, rotating and deleting them in edit mode, and building roads with the traffic they
 * carry. Each fact runs inside Isolated.Run and starts a new game. It then drives the game only
 * through text commands, clicks on named interface paths, cell clicks and waits, and afterwards
 * asserts on scene objects and manager singletons. Buy, ClickCell, Place and At come from TestGame
 * through the static using. Buying in the shop and placing on a cell are separate steps, and the
 * money is taken at placement.
 */
using System.Linq;
using Alvario.MyPlanetEarth.Configuration;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Enums;
using Alvario.MyPlanetEarth.Grids;
using Alvario.MyPlanetEarth.Input;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interactables.Buildings;
using Alvario.MyPlanetEarth.Interactables.Buildings.ResourceBuildings;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Vehicles;
using MyPlanetEarth.Player;
using Unity.Mathematics;
using UnityEngine;
using Xunit;
using static MyPlanetEarth.Tests.TestGame;
using Object = UnityEngine.Object;

namespace MyPlanetEarth.Tests
{
    public class BuildTests
    {
        [Fact]
        public void MouseDragPansWheelZoomsAndRightDragRotatesTheCamera() => Isolated.Run(() =>
        {
            using GamePlayer player = TestGame.StartNewGame();
            // The starting position and yaw are read after a one-second wait, and every camera
            // assertion below compares against these values.
            player.Wait(1f);
            Transform camera = Camera.main.transform;
            Vector3 position = camera.position;
            float yaw = camera.eulerAngles.y;

            // Three presses with the pointer moving 200 pixels to the right and then a release
            // make a left-button drag. The camera must end more than 1 unit further left on x
            // while its height stays at CAMERA_HEIGHT to three decimals.
            player.Run("mouse 960 540 down");
            player.Run("mouse 1060 540 down");
            player.Run("mouse 1160 540 down");
            player.Run("mouse 1160 540 up");
            Assert.True(camera.position.x < position.x - 1f);
            Assert.Equal(DefaultInputMode.CAMERA_HEIGHT, camera.position.y, 3);

            // A scroll of 0.3 must narrow the field of view below 60.
            player.Run("mouse scroll 0.3");
            Assert.True(Camera.main.fieldOfView < 60f);

            // The same drag with the right button must turn the yaw instead of moving the camera.
            player.Run("mouse 960 540 down right");
            player.Run("mouse 1060 540 down right");
            player.Run("mouse 1060 540 up right");
            // The yaw change is wrapped into -180..180 before taking its size. Old yaw 10 and new
            // yaw 350 give (340 + 540) % 360 - 180 = -20, so 20 > 5 passes even though the raw
            // difference is 340.
            Assert.True(System.Math.Abs((camera.eulerAngles.y - yaw + 540f) % 360f - 180f) > 5f);
        });

        [Fact]
        public void ShopSellsALumberjackThatIsPlacedRotatedOnTheClickedCells() => Isolated.Run(() =>
        {
            using GamePlayer player = TestGame.StartNewGame();
            // Money is read before buying, so the check below sees exactly one BuildPrice taken
            // off.
            int money = GameManager.Instance.Money;

            Buy(player, "Resource", "Lumberjack");
            ClickCell(player, 5, 0);
            // One rotate click gives WEST. The clicked cell (5,0) stays the origin, and the
            // footprint covers the 2x2 block from (4,-1) to (5,0).
            Assert.True(player.Click("HUD/navigationMenu/rotateButton"));
            Assert.True(player.Click("HUD/navigationMenu/placeButton"));
            player.Wait(1f);

            Lumberjack lumberjack = Object.FindObjectOfType<Lumberjack>();
            Assert.Equal(money - lumberjack.Template.BuildPrice, GameManager.Instance.Money);
            Assert.Equal(PlaceableRotation.WEST, lumberjack.Rotation);
            Assert.Equal(new int2(5, 0), lumberjack.OriginCell.GridPosition);
            // Every cell of the footprint must resolve to the same instance, not just the origin
            // cell.
            Assert.All(new[] { (4, -1), (4, 0), (5, -1), (5, 0) }, c => Assert.Same(lumberjack, At<Lumberjack>(c.Item1, c.Item2)));
            Assert.Contains(lumberjack, BuildingManager.Instance.GetBuildings());
        });

        [Fact]
        public void PlacementRefusesWaterAndOccupiedCells() => Isolated.Run(() =>
        {
            using GamePlayer player = TestGame.StartNewGame();
            Buy(player, "Resource", "Lumberjack");
            Place(player, 5, 0);
            // This money is read after the first placement but before the second purchase, so the
            // equal check below also shows that buying alone costs nothing.
            int money = GameManager.Instance.Money;

            Buy(player, "Resource", "Lumberjack");
            // The first lumberjack already has an origin cell, so the newly bought one is the only
            // one without it. Single throws if that is not exactly one object.
            Lumberjack second = Object.FindObjectsOfType<Lumberjack>().Single(l => l.OriginCell == null);
            // A refused cell leaves the building unplaced and shows its reason as a fade-out text
            // on the screen.
            Place(player, -16, 0);
            Assert.Null(second.OriginCell);
            Assert.Contains("FadeOutText(Clone)/text: \"This building cannot stand here.\"", player.Screen());
            Place(player, 6, 1);
            Assert.Null(second.OriginCell);
            Assert.Contains("FadeOutText(Clone)/text: \"This place is occupied.\"", player.Screen());
            Assert.Equal(money, GameManager.Instance.Money);

            // After two refusals a free cell still places the same held building, and only now is
            // its price taken.
            Place(player, 8, 0);
            Assert.Equal(new int2(8, 0), second.OriginCell.GridPosition);
            Assert.Equal(money - second.Template.BuildPrice, GameManager.Instance.Money);
        });

        [Fact]
        public void EditModeRotatesAPlacedBuildingAndDeletesItForItsPrice() => Isolated.Run(() =>
        {
            using GamePlayer player = TestGame.StartNewGame();
            Buy(player, "Resource", "Lumberjack");
            Place(player, 5, 0);
            Lumberjack lumberjack = Object.FindObjectOfType<Lumberjack>();
            // A run of houses turned before the first: the next house stands turned too, and selecting it in edit mode
            // and then another building leaves it so.
            Buy(player, "Houses", "House");
            // Rotating once before the first house sets the turn for the whole run, so the house
            // at (11,0) is expected at 90 degrees without a second rotate click.
            ClickCell(player, 8, 0);
            Assert.True(player.Click("HUD/navigationMenu/rotateButton"));
            Place(player, 8, 0);
            Place(player, 11, 0);
            Assert.True(player.Click("HUD/navigationMenu/quitButton"));
            player.Wait(1f);
            House second = At<House>(11, 0);
            Assert.Equal(90f, second.transform.eulerAngles.y, 1);

            // Reopening the navigation menu enters edit mode. Clicking (11,0) selects the house,
            // and clicking (4,-1), a cell of the lumberjack's footprint, switches the selection to
            // the lumberjack.
            Assert.True(player.Click("HUD/navigationMenuButton"));
            player.Wait(1f);
            ClickCell(player, 11, 0);
            ClickCell(player, 4, -1);
            Assert.True(player.Click("HUD/navigationMenu/rotateButton"));
            Assert.True(player.Click("HUD/navigationMenu/placeButton"));
            // The rotate applies to the lumberjack only; its origin stays at (5,0) and the house
            // keeps its 90 degrees.
            Assert.Equal(PlaceableRotation.WEST, lumberjack.Rotation);
            Assert.Same(lumberjack, At<Lumberjack>(5, 0));
            Assert.Equal(90f, second.transform.eulerAngles.y, 1);

            int money = GameManager.Instance.Money;
            ClickCell(player, 5, 0);
            Assert.True(player.Click("HUD/navigationMenu/deleteButton"));
            player.Wait(1f);
            // Deletion happens only after its popup is confirmed.
            Assert.True(player.Click("BuildingDeletePopup(Clone)/_infoButton/_button"));
            player.Wait(0.5f);

            // Unity's == overload reports the destroyed component as null, while the managed
            // reference is still used below to read its template's DestroyPrice.
            Assert.True(lumberjack == null);
            Assert.True(BaseGrid.Instance.GetCell(new int2(5, 0)).IsCellFree());
            // Deleting costs money: the balance drops by DestroyPrice.
            Assert.Equal(money - lumberjack.Template.DestroyPrice, GameManager.Instance.Money);
        });

        [Fact]
        public void ARunOfRoadsOrientsToItsNeighboursConnectsABuildingAndCarriesCars() => Isolated.Run(() =>
        {
            using GamePlayer player = TestGame.StartNewGame();
            GameValues values = GameManager.Instance.GameValues;
            (int traffic, int required) = (values.Traffic.GetValue(), values.TotalRequiredEnergy.GetValue());
            Buy(player, "Resource", "Lumberjack");
            Place(player, 5, 0);
            Lumberjack lumberjack = Object.FindObjectOfType<Lumberjack>();
            Assert.True(lumberjack.IsConditionPaused(Building.PauseConditions.NoRoad));
            // Without a road it brings no traffic and needs no energy yet.
            Assert.Equal((traffic, required), (values.Traffic.GetValue(), values.TotalRequiredEnergy.GetValue()));
            int roads = Object.FindObjectsOfType<Road>().Length;
            int waypoints = WaypointManager.Instance.Waypoints.Count;

            Assert.True(player.Click("HUD/roadButton"));
            player.Wait(1f);
            // The four cells form an L. (2,0) lies between x neighbours and becomes a Straight
            // piece turned 90 degrees on its first child. (3,0) has neighbours on x and y and
            // becomes a Curve. (3,1) continues along y and stays a Straight piece at 0 degrees.
            foreach ((int x, int y) in new[] { (1, 0), (2, 0), (3, 0), (3, 1) })
            {
                Place(player, x, y);
            }
            Assert.True(player.Click("HUD/navigationMenu/quitButton"));
            player.Wait(1f);

            Assert.Equal(roads + 4, Object.FindObjectsOfType<Road>().Length);
            Assert.Equal(Road.RoadTypes.Straight, At<Road>(2, 0).RoadType);
            Assert.Equal(90f, At<Road>(2, 0).transform.GetChild(0).localEulerAngles.y, 1);
            Assert.Equal(Road.RoadTypes.Curve, At<Road>(3, 0).RoadType);
            Assert.Equal(Road.RoadTypes.Straight, At<Road>(3, 1).RoadType);
            Assert.Equal(0f, At<Road>(3, 1).transform.GetChild(0).localEulerAngles.y, 1);
            // The four new roads add 16 waypoints, four per road in this layout, and reaching the
            // lumberjack's cells lifts its NoRoad pause.
            Assert.Equal(waypoints + 16, WaypointManager.Instance.Waypoints.Count);
            Assert.False(lumberjack.IsConditionPaused(Building.PauseConditions.NoRoad));

            // Two houses with energy beside the road bring a car onto it, and it drives.
            GameManager.Instance.TechnologyUpgrades.UnlockTechnology(Config.Instance.GetConfigs<TechnologiesTemplate>((int)ESubconfigID.Technologies).Find(t => t.Name == "RenewableEnergy"));
            Buy(player, "Energy", "WindPowerPlant");
            Place(player, 2, 1);
            Buy(player, "Houses", "House");
            Place(player, 1, -1);
            Place(player, 2, -1);
            Assert.True(player.Click("HUD/navigationMenu/quitButton"));
            Vehicle car = null;
            // The lambda assigns car as it polls, so car holds the vehicle found when WaitUntil
            // returns true within 5 seconds.
            Assert.True(player.WaitUntil(() => (car = Object.FindObjectOfType<Vehicle>()) != null, 5f));
            Vector3 start = car.transform.position;
            player.Wait(2f);
            // The car must move more than 1 unit in 2 seconds.
            Assert.True(Vector3.Distance(start, car.transform.position) > 1f);

            // Fewer houses, less traffic: as many cars leave as the traffic no longer carries, each once, also after the
            // vehicles restarted as the level editor restarts them when it loads a scenario.
            House[] houses = { Place<House>(player, "House", 3, -1), Place<House>(player, "House", 1, 1), Place<House>(player, "House", 4, 1), Place<House>(player, "House", 3, 2) };
            // Stop then Setup restarts the vehicles the way a scenario load does. The four extra
            // houses must then raise the count to exactly 3.
            VehicleManager.Instance.Stop();
            VehicleManager.Instance.Setup();
            player.Wait(4f);
            Assert.True(player.WaitUntil(() => Object.FindObjectsOfType<Vehicle>().Length == 3, 10f));
            // Deleting three of the four extra houses must bring the count from 3 down to 2 and
            // keep it there after five seconds.
            foreach (House house in houses.Take(3))
            {
                house.Delete();
            }
            player.Wait(5f);
            Assert.Equal(2, Object.FindObjectsOfType<Vehicle>().Length);

            // Without the money for a road the road button refuses, as the shop does.
            GameManager.Instance.Money = 0;
            Assert.True(player.Click("HUD/roadButton"));
            player.Wait(0.5f);
            Assert.Contains("FadeOutTextUI(Clone)/text: \"Not enough money!\"", player.Screen());
            Assert.False(InputModeManager.IsCurrentInputMode<NavigationInputMode>());
        });
    }
}
