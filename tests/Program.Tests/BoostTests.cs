// The boost shop on the map: stars shown and spent, the guided first purchase, and each running
// bonus at work in a level.
using System.Linq;
using UnityEngine;
using Xunit;
using Zalmero.MedievalVillageDefenders;
using Types = GameBonus.GameBonusTypes;

namespace Program.Tests
{
    public class BoostTests
    {
        /// <summary>
        /// Shorthand for the bonus manager, read by the tests below to check whether a bonus is
        /// running.
        /// </summary>
        private static GameBonusesManager Bonuses => GlobalSingletonBehaviour<GameBonusesManager>.I;

        [Fact]
        public void BuyingSpendsStarsAndStartsTheBonusAfterTheFlight()
        {
            using var game = new Game();
            GlobalSingletonBehaviour<UserData>.I.AddEarnedStars(5);
            // Marks the buy-boost hint as seen, so the shop opens without the guided first
            // purchase that the next test covers.
            GlobalSingletonBehaviour<UserData>.I.SetBuyBoostHintStatus(true);
            // Restart opens the same save folder again, so this run reads the stars and hint
            // status just written.
            using var again = game.Restart();
            again.Do("click Boosts");
            var shop = again.Look();
            Assert.Contains("PanelBoosts/Stars: 5", shop);
            Assert.Contains("BuildingCost3/Buy (disabled)", shop);
            again.Do("click BuildingCost2/Buy");
            // The purchase costs three stars: 5 - 3 leaves the 2 shown on the map counter.
            Assert.Contains("Map/Canvas/Stars: 2", again.Look());
            // Stars are spent at the click, but the bonus is not yet running at that point.
            Assert.False(Bonuses.BonuseIsActive(Types.BuildingCost2));
            // WaitUntil steps frames until the bonus turns active and fails after 30 seconds.
            again.WaitUntil(() => Bonuses.BonuseIsActive(Types.BuildingCost2));
            Assert.Contains("Bonuses/BuildingCost2: bonus_BuildingCost2", again.Look());
        }

        [Fact]
        public void FirstVisitOffersOnlyTheFirstItemAndItsPurchaseClosesTheShop()
        {
            using var first = new Game();
            GlobalSingletonBehaviour<UserData>.I.AddEarnedStars(5);
            using var game = first.Restart();
            game.Do("click Boosts");
            var shop = game.Look();
            // With no hint status set, the first visit opens the buy hint over the shop.
            Assert.Contains("PanelBuyBoostHint/Text", shop);
            // Ok is disabled and only the first item can be bought, so the player has to make that
            // purchase.
            Assert.Contains("PanelBoosts/Ok (disabled)", shop);
            Assert.Contains("ProductionSpeed2/Buy (disabled)", shop);
            game.Do("click ProductionSpeed1/Buy");
            // "PanelB" matches both PanelBoosts and PanelBuyBoostHint, so the purchase closed
            // both.
            Assert.DoesNotContain("PanelB", game.Look());
            game.WaitUntil(() => Bonuses.BonuseIsActive(Types.ProductionSpeed1));
            // Once the bonus starts, a separate notice appears that its own Ok closes.
            game.Do("click PanelBonusAppearHint/Ok");
            Assert.DoesNotContain("PanelBonusAppearHint", game.Look());
        }

        [Fact]
        public void WithoutStarsForTheFirstItemTheShopStaysShutAndItsHintUnseen()
        {
            using var game = new Game();
            game.Do("click Boosts");
            // With no stars the Boosts button is disabled, so the click opens nothing.
            Assert.Contains("Map/Canvas/Boosts (disabled)", game.Look());
            Assert.DoesNotContain("PanelBoosts", game.Look());
            // The hint status stays false, so the guided purchase is still offered once stars are
            // earned.
            Assert.False(GlobalSingletonBehaviour<UserData>.I.GetBuyBoostHintStatus());
        }

        [Fact]
        public void BuildingCostBonusBoughtOnTheMapLowersBuildCostsInALevel()
        {
            using var game = new Game();
            // The bonus is started on the map, and Restart then loads level 6 on the same save so
            // the level sees it.
            Bonuses.StartBonus(Types.BuildingCost3);
            using var level = game.Restart("Game", "6");
            // Takes the first build action found on any building place.
            var build = Object.FindObjectsOfType<BuildingPlace>().SelectMany(p => p.ObjectActions).OfType<BuildObjectAction>().First();
            // The coin cost the config gives for this action, before any bonus.
            int full = ConfigManager.Instance.GetPlayerAction(build.Key).NeedResources.Single(r => r.Type == Resource.Types.Coin).Count;
            // The action costs 70 % of that, rounded; for example, a config cost of 100 gives 70.
            Assert.Equal(Mathf.RoundToInt(full * 0.7f), build.NeedResources.Single(r => r.Type == Resource.Types.Coin).Count);
        }

        [Fact]
        public void ProductionSpeedBonusEndsTheWorkSooner()
        {
            using var game = new Game(new[] { "Game", "6" });
            // Here the bonus is started inside the level, before the start clicks run the clock.
            Bonuses.StartBonus(Types.ProductionSpeed3);
            game.Do("click Ok", "click Ground");
            var hut = Object.FindObjectOfType<FishermansHutObject>();
            float start = -1, end = -1;
            hut.OnUseStart += (o, a) => start = Time.time;
            hut.OnUseEnd += (o, a) => end = Time.time;
            // Sends the worker straight through the overseer rather than through the action
            // buttons.
            OverseerController.I.InteractWithObject(hut, hut.ObjectActions.OfType<WorkFishermansHutAction>().First());
            game.WaitUntil(() => end > 0);
            // 5 / 1.3 is about 3.85 s, which falls inside the range.
            Assert.InRange(end - start, 3.7f, 4f); // 5 s of work at 130 %
        }

        [Fact]
        public void WithoutThiefsBonusKeepsTheScheduledThiefAway()
        {
            using var game = Game.Level("9");
            // Without the bonus, a thief is present in level 9 by seven seconds.
            game.Wait(7);
            Assert.NotNull(Object.FindObjectOfType<Thief>());
            Bonuses.StartBonus(Types.WithoutThiefs);
            // The bonus is started on the save and the same level is loaded again.
            using var again = game.Restart("Game", "9");
            again.Do("click Ok", "click Ground");
            again.Wait(7);
            // The clock has passed the point where the first run had a thief, so the missing thief
            // is not down to a stopped clock.
            Assert.True(LocalSingletonBehaviour<GameManager>.I.PassedTime > 5);
            Assert.Null(Object.FindObjectOfType<Thief>());
        }
    }
}
