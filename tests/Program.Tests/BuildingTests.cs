/*
 * Checks building on the island: a build spends its cost and the building takes the place's spot.
 * An upgrade swaps in a new object that shows the next level's cost, and rebuilding replaces one
 * building with another. A bungalow with no coin uses left is repaired, build actions are hidden
 * where they would rebuild the same building, and a building can be raised to its top level. Every
 * test drives level 6 or 12 through the Game helpers, picking an action by its icon with Order and
 * reading results from Coins, Object<T> and Look.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Program.Tests.Game;

namespace Program.Tests
{
    public class BuildingTests
    {
        /// <summary>
        /// The first building controller that has no building, which gives a free building place.
        /// </summary>
        private static BuildingPlace EmptyPlace => GameManager.I.BuildingObjectControllersObjects.First(x => x.BaseBuildingObject == null).BuildingPlace;

        [Fact]
        public void BuildingOnAPlaceSpendsItsCostAndTheBuildingAppears()
        {
            using var game = Level("6");
            var place = EmptyPlace;
            game.Order(place, "build_mill");
            // Level 6 starts with 200 coins, so the mill costs 40.
            Assert.Equal(160, Coins);
            game.WaitUntil(() => Object<MillObject>() != null);
            Assert.Equal(1, Object<MillObject>().Upgrade);
            // Once the building stands, the place object is switched off.
            Assert.False(place.gameObject.activeSelf);
            Assert.Contains("Objects/mill01(Clone) (1050, 350)", game.Look());
        }

        [Fact]
        public void UpgradeRaisesTheLevelAndAsksTheNextLevelsCost()
        {
            using var game = Level("6");
            var hut = Object<FishermansHutObject>();
            game.Order(hut, "icon_upgrade");
            // The first upgrade costs 60 of the 200 coins.
            Assert.Equal(140, Coins);
            // An upgrade puts a new object in place of the old one, so the test waits until the
            // reference changes.
            game.WaitUntil(() => Object<FishermansHutObject>() != hut);
            var upgraded = Object<FishermansHutObject>();
            Assert.Equal(2, upgraded.Upgrade);
            game.Click(upgraded);
            game.Wait(0.5f);
            // After the upgrade, the panel shows the next level's cost of 90.
            Assert.Contains("Right/Upgrade/Cost/countText: 90", game.Look());
        }

        [Fact]
        public void BreakShowsThePlacesBuildsAndARebuildReplacesTheBuilding()
        {
            using var game = Level("6");
            game.Order(EmptyPlace, "build_mill");
            game.WaitUntil(() => Object<MillObject>() != null);
            var mill = Object<MillObject>();
            // The build icon on a standing building lists the builds for its place, without the
            // building already there.
            game.Order(mill, "icon_build");
            game.Wait(0.5f);
            var look = game.Look();
            Assert.Contains("Left/Build(Clone) build_bakery", look);
            Assert.DoesNotContain("build_mill", look);
            // Back returns to the mill's own actions, where its work shows again.
            game.Do("click Back");
            game.Wait(0.5f);
            Assert.Contains("work_coconut_flour", game.Look());
            game.Press("icon_build");
            game.Press("build_dehydrator");
            game.WaitUntil(() => Object<DehydratorObject>() != null);
            // Building the dehydrator removes the mill from the place.
            Assert.Null(Object<MillObject>());
        }

        [Fact]
        public void BungalowOutOfCoinUsesIsRepairedWithCoins()
        {
            // Level 12 is started by hand with the same two clicks that Level uses.
            using var game = new Game("Game", "12");
            game.Do("click Ok", "click Ground");
            var bungalow = Object<BungalowObject>();
            // With zero coin uses left, the bungalow needs the build action to repair it.
            bungalow.CurrentCoinUse = 0;
            game.Order(bungalow, "work_coin");
            // Waits until the coin is spent and the coin count has settled at 70.
            game.WaitUntil(() => !bungalow.CoinReady && Coins == 70);
            game.Order(bungalow, "icon_build");
            // The repair costs 10 coins: 70 - 10 = 60.
            Assert.Equal(60, Coins);
            // The repair is done once uses are above zero again.
            game.WaitUntil(() => bungalow.CurrentCoinUse > 0);
        }

        [Fact]
        public void BuildActionsShowOnlyOnPlacesForOtherBuildings()
        {
            using var game = Level("6");
            var hut = Object<FishermansHutObject>();
            // The fisherman's hut build action on the hut's own place.
            var own = (BuildObjectAction)hut.BuildingObjectController.BuildingPlace.ObjectActions.First(x => x is BuildFishermansHutAction);
            Assert.False(own.Visible());
            // The hut itself has exactly one build action, and it is hidden too.
            Assert.False(hut.ObjectActions.OfType<BuildObjectAction>().Single().Visible());
            Assert.True(EmptyPlace.ObjectActions.OfType<BuildMillAction>().Single().Visible());
        }

        [Fact]
        public void UpgradesReachTheTopLevelAndTheLevelGoesOn()
        {
            using var game = Level("6");
            // Three upgrades, each waited out until the new object reports the next level.
            for (int level = 2; level <= 4; level++)
            {
                game.Order(Object<BambooThicketsObject>(), "icon_upgrade");
                // The ?. covers the frames when the old object is gone and the new one has not
                // appeared yet.
                game.WaitUntil(() => Object<BambooThicketsObject>()?.Upgrade == level);
            }
            var top = Object<BambooThicketsObject>();
            // The three upgrades cost 180 of the 200 coins, leaving 20.
            Assert.Equal(20, Coins);
            Assert.False(top.CanUpgrade);
            Assert.False(top.UpgradeBuildingAction.Visible());
            var stone = Object<ObstacleStoneObject>();
            game.Order(stone, "work_coin");
            // !stone is true once Unity has destroyed the object; clearing it brings the 20 coins
            // up to 40.
            game.WaitUntil(() => !stone && Coins == 40);
            // All three workers are free again after the work.
            Assert.Contains("workerCountText: 3/3", game.Look());
        }
    }
}
