using System.Linq;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    public class BuildingTests
    {
        private static int Coins => GameResourceManager.I.GetCountResource(Resource.Types.Coin, GameResourceManager.I.Resources);

        private static T Object<T>() where T : BaseInObject => GameManager.I.GetObjects<T>().FirstOrDefault();

        private static BuildingPlace EmptyPlace => GameManager.I.BuildingObjectControllersObjects.First(x => x.BaseBuildingObject == null).BuildingPlace;

        private static Game Level6()
        {
            var game = new Game("Game", "6");
            game.Do("click Ok", "click Ground");
            return game;
        }

        private static void Order(Game game, BaseInObject target, string icon)
        {
            game.Click(target);
            Press(game, icon);
        }

        /// <summary>Clicks the shown button with that picture, by its number in look.</summary>
        private static void Press(Game game, string icon)
        {
            game.Wait(0.5f);
            var button = game.Look().Split('\n').First(x => x.EndsWith(" " + icon));
            game.Do("click " + button.Substring(3, button.IndexOf(']') - 3));
        }

        [Fact]
        public void BuildingOnAPlaceSpendsItsCostAndTheBuildingAppears()
        {
            using var game = Level6();
            var place = EmptyPlace;
            Order(game, place, "build_mill");
            Assert.Equal(160, Coins);
            game.WaitUntil(() => Object<MillObject>() != null);
            Assert.Equal(1, Object<MillObject>().Upgrade);
            Assert.False(place.gameObject.activeSelf);
            Assert.Contains("Objects/mill01(Clone) (1050, 350)", game.Look());
        }

        [Fact]
        public void UpgradeRaisesTheLevelAndAsksTheNextLevelsCost()
        {
            using var game = Level6();
            var hut = Object<FishermansHutObject>();
            Order(game, hut, "icon_upgrade");
            Assert.Equal(140, Coins);
            game.WaitUntil(() => Object<FishermansHutObject>() != hut);
            var upgraded = Object<FishermansHutObject>();
            Assert.Equal(2, upgraded.Upgrade);
            game.Click(upgraded);
            game.Wait(0.5f);
            Assert.Contains("Right/Upgrade/Cost/countText: 90", game.Look());
        }

        [Fact]
        public void BreakShowsThePlacesBuildsAndARebuildReplacesTheBuilding()
        {
            using var game = Level6();
            Order(game, EmptyPlace, "build_mill");
            game.WaitUntil(() => Object<MillObject>() != null);
            var mill = Object<MillObject>();
            Order(game, mill, "icon_build");
            game.Wait(0.5f);
            var look = game.Look();
            Assert.Contains("Left/Build(Clone) build_bakery", look);
            Assert.DoesNotContain("build_mill", look);
            game.Do("click Back");
            game.Wait(0.5f);
            Assert.Contains("work_coconut_flour", game.Look());
            Press(game, "icon_build");
            Press(game, "build_dehydrator");
            game.WaitUntil(() => Object<DehydratorObject>() != null);
            Assert.Null(Object<MillObject>());
        }

        [Fact]
        public void BungalowOutOfCoinUsesIsRepairedWithCoins()
        {
            using var game = new Game("Game", "12");
            game.Do("click Ok", "click Ground");
            var bungalow = Object<BungalowObject>();
            bungalow.CurrentCoinUse = 0;
            Order(game, bungalow, "work_coin");
            game.WaitUntil(() => !bungalow.CoinReady && Coins == 70);
            Order(game, bungalow, "icon_build");
            Assert.Equal(60, Coins);
            game.WaitUntil(() => bungalow.CurrentCoinUse > 0);
        }

        [Fact]
        public void BuildActionsShowOnlyOnPlacesForOtherBuildings()
        {
            using var game = Level6();
            var hut = Object<FishermansHutObject>();
            var own = (BuildObjectAction)hut.BuildingObjectController.BuildingPlace.ObjectActions.First(x => x is BuildFishermansHutAction);
            Assert.False(own.Visible());
            Assert.False(hut.ObjectActions.OfType<BuildObjectAction>().Single().Visible());
            Assert.True(EmptyPlace.ObjectActions.OfType<BuildMillAction>().Single().Visible());
        }

        [Fact]
        public void TopLevelBuildingCannotUpgrade()
        {
            using var game = Level6();
            var hut = Object<FishermansHutObject>();
            hut.Upgrade = 4;
            Assert.False(hut.CanUpgrade);
            Assert.False(hut.UpgradeBuildingAction.Visible());
        }
    }
}
