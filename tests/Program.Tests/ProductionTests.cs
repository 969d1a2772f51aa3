/*
 * Checks how resources are made and traded in a level. Workshops turn inputs into products, a
 * chest supplies missing inputs, and a full storage stops work until it is cancelled. Crops need
 * water to grow again, a sandbox needs fresh charges, and a bungalow pays coins and makes special
 * offers. The town hall hires workers and raises the storage, the trading post sells goods, and
 * the market trades goods. Most tests play level 6, whose stock starts at 200 coins, 6 bamboo and
 * 4 fish, and check counts through Count and Coins while Order and Press drive the actions.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Program.Tests.Game;

namespace Program.Tests
{
    public class ProductionTests
    {
        /// <summary>
        /// Orders the obstacle cleared by the given icon and waits until Unity has destroyed it.
        /// </summary>
        private static void Clear<T>(Game game, string icon) where T : ObstacleObject
        {
            var obstacle = Object<T>();
            game.Order(obstacle, icon);
            game.WaitUntil(() => !obstacle);
        }

        [Fact]
        public void WorkshopTurnsItsInputsIntoItsProduct()
        {
            using var game = Level("6");
            game.Order(GameManager.I.BuildingObjectControllersObjects.First(x => x.BaseBuildingObject == null).BuildingPlace, "build_grill");
            game.WaitUntil(() => GameManager.I.GetObject<GrillObject>() != null);
            game.Order(Object<GrillObject>(), "work_grilled_fish");
            // The inputs are taken when the work is ordered: one fish and one bamboo, so 4 becomes
            // 3 and 6 becomes 5.
            Assert.Equal((3, 5), (Count(Resource.Types.Fish), Count(Resource.Types.Bamboo)));
            game.WaitUntil(() => Count(Resource.Types.GrilledFish) == 1);
            Assert.Contains("work_grill", Player.Sounds);
        }

        [Fact]
        public void ChestGivesTheInputsOfAWorkshopTheLevelLacks()
        {
            using var game = Level("6");
            Clear<ObstacleChestObject>(game, "work_coconut_flour");
            // The chest gives two green coconuts, which the mill needs and level 6 does not
            // otherwise provide.
            game.WaitUntil(() => Count(Resource.Types.GreenCoconut) == 2);
            game.Order(GameManager.I.BuildingObjectControllersObjects.First(x => x.BaseBuildingObject == null).BuildingPlace, "build_mill");
            game.WaitUntil(() => Object<MillObject>() != null);
            game.Order(Object<MillObject>(), "work_coconut_flour");
            game.WaitUntil(() => Count(Resource.Types.CoconutFlour) == 3);
            // The mill uses up every coconut to make three flour.
            Assert.Equal(0, Count(Resource.Types.GreenCoconut));
        }

        [Fact]
        public void FullStorageStopsTheWorkUntilCancelled()
        {
            using var game = Level("6");
            // Filling the storage with fish means the hut's catch has no room.
            GameManager.I.AddResources(new List<Resource> { new Resource(Resource.Types.Fish, 40) }, true);
            var hut = Object<FishermansHutObject>();
            game.Order(hut, "work_fish");
            game.WaitUntil(() => hut.StuckWithFullStorage);
            game.Order(hut, "icon_cancel");
            Assert.False(hut.StuckWithFullStorage);
            Assert.Contains("Left/Work(Clone) work_fish", game.Look());
            // Waits until the worker is back, which frees all three workers.
            game.WaitUntil(() => game.Look().Contains("workerCountText: 3/3"));
            // 4 + 40 = 44: the cancelled work added no fish.
            Assert.Equal(44, Count(Resource.Types.Fish));
        }

        [Fact]
        public void CropIsGatheredAndRegrowsOnceWaterIsBought()
        {
            using var game = Level("6");
            var bamboo = Object<BambooThicketsObject>();
            // With no water, the bamboo cannot grow again after it is gathered.
            bamboo.CurrentWater = 0;
            game.Order(bamboo, "work_bamboo");
            // Gathering adds two bamboo to the 6 already in stock.
            game.WaitUntil(() => Count(Resource.Types.Bamboo) == 8);
            game.Wait(5);
            // Five seconds later it has still not grown back, and no growth has started.
            Assert.False(bamboo.Growed);
            Assert.Null(bamboo.IdleProgress);
            game.Order(bamboo, "work_water");
            game.WaitUntil(() => bamboo.IdleProgress != null);
            // Water costs 5 of the 200 coins.
            Assert.Equal(195, Coins);
            Assert.InRange(bamboo.CurrentWater, 2, 4);
            game.WaitUntil(() => bamboo.Growed);
            game.Order(bamboo, "work_bamboo");
            game.WaitUntil(() => Count(Resource.Types.Bamboo) == 10);
        }

        [Fact]
        public void SandboxOutOfChargesIsRefreshed()
        {
            using var game = Level("4");
            TutorialManager.I.GetComponentInChildren<BaseTutorial>().StopTutorial();
            // The level starts over-full; a sale would make room as this does.
            GameManager.I.TakeResources(new List<Resource> { new Resource(Resource.Types.Fruit, 10) }, null);
            Clear<ObstacleDryBushObject>(game, "work_bamboo");
            var sandbox = Object<SandboxObject>();
            // With no charges left, the seashell work is hidden until the rake is used.
            sandbox.CurrentCharges = 0;
            game.Click(sandbox);
            game.Wait(0.5f);
            Assert.DoesNotContain("work_seashells", game.Look());
            game.Press("work_rake");
            Assert.Equal(160, Coins);
            game.WaitUntil(() => sandbox.CurrentCharges > 0);
            game.Click(sandbox);
            game.Wait(0.5f);
            Assert.Contains("work_seashells", game.Look());
        }

        [Fact]
        public void BungalowPaysCoinsAndItsSpecialOfferComesAndGoes()
        {
            using var game = Level("6");
            // Clearing the stone opens the path to the bungalow.
            Clear<ObstacleStoneObject>(game, "work_coin");
            game.WaitUntil(() => Coins == 220);
            var bungalow = Object<BungalowObject>();
            // A full storage does not hold up work that gives only coins.
            GameManager.I.AddResources(new List<Resource> { new Resource(Resource.Types.Fish, 60) }, true);
            game.Order(bungalow, "work_coin");
            // One bungalow work adds 10 coins: 220 + 10 = 230.
            game.WaitUntil(() => Coins == 230);
            // Each wait allows up to 60 s for the offer to appear, then waits for it to go and
            // come back.
            game.WaitUntil(() => bungalow.SpecialOffer != null, 60);
            game.WaitUntil(() => bungalow.SpecialOffer == null);
            game.WaitUntil(() => bungalow.SpecialOffer != null, 60);
            var offer = bungalow.SpecialOffer;
            int stock = Count(offer.Type);
            game.Order(bungalow, "work_coin");
            // Taking up the offer removes the offered goods from stock at once.
            Assert.Equal(stock - offer.Count, Count(offer.Type));
            // The coins then rise by twice the offer's value; an offer worth 5 would bring 230 up
            // to 240.
            game.WaitUntil(() => Coins == 230 + 2 * GameResourceManager.I.GetCostOfResources(new List<Resource> { offer }));
        }

        [Fact]
        public void TownHallHiresAWorker()
        {
            using var game = Level("6");
            game.Order(Object<TownHallObject>(), "work_worker");
            // Hiring costs 40 of the 200 coins and adds a fourth worker.
            Assert.Equal(160, Coins);
            Assert.Contains("workerCountText: 4/4", game.Look());
            Assert.Contains("worker_hired", Player.Sounds);
        }

        [Fact]
        public void TownHallUpgradeRaisesTheStorage()
        {
            using var game = Level("6");
            var hall = Object<TownHallObject>();
            game.Order(hall, "icon_upgrade");
            // The upgrade replaces the hall object, so the old one is destroyed.
            game.WaitUntil(() => !hall);
            Assert.Equal(60, GameResourceManager.I.GetMaxAmountResources());
            // The stock of 10 (6 bamboo and 4 fish) now counts against the larger limit of 60.
            Assert.Contains("Capacity/Text: 10/60", game.Look());
        }

        [Fact]
        public void TradingPostSellsTwoKindsForTheirCoinValue()
        {
            using var game = Level("6");
            game.Order(Object<TradingPostObject>(), "icon_sell");
            game.Do("click Row1/SellAll", "click Row1/Sell");
            Assert.Contains("PanelSell/Sum: 23", game.Look());
            game.Do("click Ok");
            // The sale took all 6 bamboo and 1 fish, for 23 coins.
            Assert.Equal((0, 3), (Count(Resource.Types.Bamboo), Count(Resource.Types.Fish)));
            game.WaitUntil(() => Coins == 223);
        }

        [Fact]
        public void RefundedCellLeavesTheSaleAndCancelKeepsTheGoods()
        {
            using var game = Level("6");
            game.Order(Object<TradingPostObject>(), "icon_sell");
            game.Do("click Row1/SellAll", "click Cell1");
            var look = game.Look();
            // Clicking a cell takes its goods back out of the sale, which lowers the sum.
            Assert.Contains("PanelSell/Sum: 3", look);
            Assert.Contains("Row2/countText: 5", look);
            game.Do("click Cancel");
            game.Wait(5);
            // Cancel leaves the stock at 6 bamboo, 4 fish and 200 coins.
            Assert.Equal((6, 4, 200), (Count(Resource.Types.Bamboo), Count(Resource.Types.Fish), Coins));
            // No worker sets out with the goods after the cancel.
            Assert.DoesNotContain("Worker(Clone)", game.Look());
        }

        [Fact]
        public void MarketTradesEachPairOfTheLevel()
        {
            using var game = Level("5");
            game.Click(Object<MarketObject>());
            game.Wait(0.5f);
            // Level 5's market offers three trades, one for each pair.
            Assert.Equal(3, game.Look().Split('\n').Count(x => x.Contains("Left/Work(Clone) work_coin")));
            game.Press("work_coin");
            Assert.Equal(3, Count(Resource.Types.GreenCoconut));
            // The first trade uses goods from the stock and brings the coins to 45 once they
            // arrive.
            game.WaitUntil(() => Coins == 45);
        }
    }
}
