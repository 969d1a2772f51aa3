/*
 * The slot machine: gems come in, a spin wins or loses, saved prize values show as stars and
 * progress, the max panel shows at the income's maximum, and the Hammer speeds work in a level.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    public class SlotsTests
    {
        /// <summary>
        /// Values set through this shortcut before game.Restart still shape the restarted scene, so
        /// the tests seed saved prize values this way and then reload Slots.
        /// </summary>
        private static UserData Data => GlobalSingletonBehaviour<UserData>.I;

        [Fact]
        public void FirstVisitShowsTheHintAndTheFirstSpinWins()
        {
            // The wait times matter: the hint is checked at 2.5 seconds, and the gem count is
            // expected to reach 10 only after 9 more seconds.
            using var game = new Game("Slots");
            game.Wait(2.5f);
            Assert.Contains("PanelSlotsHint/Text: Spin the reels", game.Look());
            Assert.True(Data.OpenEquipmentPanelShown);
            game.Wait(9);
            Assert.Contains("GemCount/Text: 10", game.Look());
            // The first spin is expected to win. Both outer reels land on slot_gem, the middle
            // reel lights WinBack, the gem count goes from 10 to 12 and the hint is gone.
            game.Do("click Spin", "wait 6");
            var look = game.Look();
            Assert.Contains("Reel1/Content/Prize(Clone): slot_gem (810, 590)", look);
            Assert.Contains("Reel3/Content/Prize(Clone): slot_gem (1110, 590)", look);
            Assert.Contains("Reel2/WinBack", look);
            Assert.Contains("GemCount/Text: 12", look);
            Assert.DoesNotContain("PanelSlotsHint", look);
            game.Do("click Close");
            Assert.Contains("scene: Map", game.Look());
        }

        [Fact]
        public void ALostSpinGivesNothing()
        {
            using var game = new Game("Slots");
            // FirstSlotsSpin is cleared so that this spin is not handled as the first one, which
            // the previous test shows always wins.
            Data.FirstSlotsSpin = false;
            LocalSingletonBehaviour<SlotsManager>.I.SpinWithLose();
            game.Wait(6);
            Assert.Contains("slots_stop", Player.Sounds);
            Assert.DoesNotContain("slots_win", Player.Sounds);
            Assert.DoesNotContain("WinBack", game.Look());
            // Each of the seven prize types is read from its PlayerPrefs key, formed as
            // "slot_prize_" plus the type name, and every one must still be zero.
            Assert.DoesNotContain(new[] { "Axe", "Boots", "Gem", "Hammer", "Pickaxe", "Shovel", "Sword" }, t => PlayerPrefs.GetInt("slot_prize_" + t) != 0);
        }

        [Fact]
        public void AToolWinRaisesItsProgressAndLightsAStar()
        {
            using var game = new Game();
            // Worked example of the star steps. A saved 6 plus this win gives 9, which lights
            // Star1 for +5% and restarts the bar at 0 of the next 12.
            Data.AddSlotPrizeValue(SlotPrizeType.Hammer, 6);
            Data.FirstSlotsSpin = false;
            using var slots = game.Restart("Slots");
            LocalSingletonBehaviour<SlotsManager>.I.SpinWithPrize(SlotPrizeType.Hammer);
            slots.Wait(8);
            var look = slots.Look();
            Assert.Equal(9, Data.GetSlotPrizeValue(SlotPrizeType.Hammer));
            Assert.Contains("Hammer/Value: 0/12", look);
            Assert.Contains("Hammer/Star1/Lit", look);
            Assert.Contains("Hammer/Desc: Building speed <b><color=#006600>+5%", look);
        }

        [Fact]
        public void SavedValuesShowAsStarsAndTheRemainder()
        {
            using var game = new Game();
            // A value of 25 fills the first two steps (9 + 12 = 21), so two stars light, +10%
            // shows and 4 of the next 15 remains.
            Data.AddSlotPrizeValue(SlotPrizeType.Hammer, 25);
            // A value of 80 is past the top step, so the bar shows Max with all five stars lit.
            Data.AddSlotPrizeValue(SlotPrizeType.Axe, 80);
            using var slots = game.Restart("Slots");
            slots.Wait(3);
            var look = slots.Look();
            Assert.Contains("Hammer/Value: 4/15", look);
            Assert.Contains("Hammer/Desc: Building speed <b><color=#006600>+10%", look);
            Assert.Contains("Hammer/Star2/Lit", look);
            Assert.DoesNotContain("Hammer/Star3/Lit", look);
            Assert.Contains("Axe/Value: Max", look);
            Assert.Contains("Axe/Star5/Lit", look);
        }

        [Fact]
        public void TheMaxPanelShowsOnceGemsReachTheMaximum()
        {
            using var game = new Game();
            // With a saved Gem value of 25, the count is expected to reach 35 within 11 seconds.
            // At that point MaxValue replaces the Income timer.
            Data.AddSlotPrizeValue(SlotPrizeType.Gem, 25);
            using var slots = game.Restart("Slots");
            Assert.Contains("Income/Time", slots.Look());
            slots.Wait(11);
            var look = slots.Look();
            Assert.Contains("GemCount/Text: 35", look);
            Assert.Contains("MaxValue/Text: Max", look);
            Assert.DoesNotContain("Income/Time", look);
        }

        [Fact]
        public void TheSavedHammerSpeedsWorkInABuilding()
        {
            using var game = new Game("Game", "6");
            Data.AddSlotPrizeValue(SlotPrizeType.Hammer, 75);
            game.Do("click Ok", "click Ground", "click fishermans_hut01(Clone)", "wait 1", "click Work(Clone)");
            var hut = game.Find("fishermans_hut01(Clone)").GetComponent<BaseInObject>();
            // The start time is taken only after a task progress has begun, so the two-second
            // delta measures a running task.
            game.WaitUntil(() => hut.TaskProgresses.Any(p => p.Item2.Time > 0));
            float start = hut.TaskProgresses[0].Item2.Time;
            game.Wait(2);
            // 2.5 units of progress in 2 seconds is a factor of 1.25, the +25% building speed from
            // a saved Hammer value of 75. The range allows frame jitter.
            Assert.InRange(hut.TaskProgresses[0].Item2.Time - start, 2.45f, 2.55f);
        }
    }
}
