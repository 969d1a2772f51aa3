// Tutorials and dialogs: a tutorial led by its hints to its end, the blocking rules the tutorials
// rest on, and the dialog windows that close by name and report their answer.
using System.Linq;
using RENDATIA;
using UnityEngine;
using Xunit;
using static Program.Tests.Game;

namespace Program.Tests
{
    public class TutorialTests
    {
        /// <summary>
        /// Shortcut to the controller that blocks and unblocks objects and UI items; the tutorials
        /// rely on these rules.
        /// </summary>
        private static GamePlayBlockController Block => GamePlayBlockController.I;

        [Fact]
        public void Level3TutorialLeadsThroughTheRebuildToItsEndAndUnblocksAll()
        {
            using var game = Level("3");
            Assert.Contains("Hint(Clone)/text: Select this coconut farm.", game.Look());
            var farms = Block.GetObjects<CoconutFarmObject>();
            // While the tutorial points at the second farm, a click on the first must select
            // nothing.
            game.Click(farms[0]);
            Assert.Null(InteractObjectController.I.SelectedObject);
            game.Click(farms[1]);
            game.Wait(0.5f);
            var look = game.Look();
            Assert.Contains("Click this button to rebuild.", look);
            var hint = UnityEngine.Object.FindObjectOfType<PanelHint>();
            // The hint panel's width is expected to be exactly the text's preferred width plus
            // 130.
            Assert.Equal(130 + hint.GetComponentInChildren<TMPro.TextMeshProUGUI>().preferredWidth, hint.GetComponent<RectTransform>().sizeDelta.x);
            // During this step, Work and Upgrade are shown disabled, so Break is the only way on.
            Assert.Contains("Left/Work(Clone) work_green_coconut (disabled)", look);
            Assert.Contains("Right/Upgrade icon_upgrade (disabled)", look);
            game.Do("click Break");
            game.Wait(0.5f);
            look = game.Look();
            Assert.Contains("Choose the new building to build here.", look);
            // Back is also blocked, so the player can only pick a building.
            Assert.Contains("Right/Back icon_cancel (disabled)", look);
            game.Do("click Build(Clone)");
            game.Wait(0.5f);
            Assert.Contains("Keep an eye on the timer.", game.Look());
            // Three seconds after the timer hint, the tutorial object is gone, no hint remains,
            // and the first farm can be selected again, so every block was lifted.
            game.Wait(3);
            Assert.Null(UnityEngine.Object.FindObjectOfType<BaseTutorial>());
            Assert.DoesNotContain("Hint(Clone)", game.Look());
            game.Click(farms[0]);
            Assert.Same(farms[0], InteractObjectController.I.SelectedObject);
        }

        [Fact]
        public void Level4TutorialWaitsForTheCleaningShopThroughAGroundClick()
        {
            using var game = Level("4");
            game.Wait(4);
            Assert.Contains("Hint(Clone)/text: Select the cleaning shop.", game.Look());
            // Clicking the ground while the cleaning shop is awaited brings up an arrow instead of
            // moving the tutorial on.
            game.Do("click Ground", "wait 0.5");
            Assert.Contains("Arrow(Clone)", game.Look());
            game.Do("click cleaning_shop01(Clone)", "wait 0.5");
            Assert.Contains("Hint(Clone)/text: Click here to make coconut pulp.", game.Look());
        }

        [Fact]
        public void BlockedObjectsRefuseClicksAndHoverUntilUnblocked()
        {
            using var game = Level("6");
            var stone = GameManager.I.GetObjects<ObstacleStoneObject>().First();
            var hut = GameManager.I.GetObjects<FishermansHutObject>().First();
            // The stone is blocked by its type and the hut by its instance. Neither click selects
            // anything, and hovering the stone draws no selectSprite.
            Block.BlockObject<ObstacleStoneObject>();
            Block.BlockObject(hut);
            game.Click(stone);
            game.Click(hut);
            Player.Hover(stone.gameObject);
            game.Wait(0.1f);
            Assert.Null(InteractObjectController.I.SelectedObject);
            Assert.DoesNotContain("selectSprite", game.Look());
            // Unblocking uses the same form as blocking: by type for the stone and by instance for
            // the hut.
            Block.UnblockObject<ObstacleStoneObject>();
            Block.UnblockObject(hut);
            game.Click(hut);
            Assert.Same(hut, InteractObjectController.I.SelectedObject);
        }

        [Fact]
        public void BlockedUiHoldsForButtonsShownLaterAndAHandSetBlockEndsWhenShownAgain()
        {
            using var game = Level("6");
            var hut = GameManager.I.GetObjects<FishermansHutObject>().First();
            // Blocking by UI type before the action panel exists must still disable the Work
            // button once the panel appears.
            Block.BlockUI(GamePlayBlockItemUITypes.PanelActionWorkButton);
            game.Click(hut);
            game.Wait(0.5f);
            // The Upgrade item's Blocked flag is set directly on the live item. That disables the
            // button now but does not carry over when the panel is shown again.
            Block.GetUIItems(GamePlayBlockItemUITypes.PanelActionUpgradeButton)[0].Blocked = true;
            game.Wait(0.1f);
            var look = game.Look();
            Assert.Contains("Work(Clone) work_fish (disabled)", look);
            Assert.Contains("Right/Upgrade icon_upgrade (disabled)", look);
            game.Click(GameManager.I.GetObjects<ObstacleStoneObject>().First());
            game.Click(hut);
            game.Wait(0.5f);
            look = game.Look();
            Assert.Contains("Work(Clone) work_fish (disabled)", look);
            // The trailing newline makes the match end right after the icon name, proving the line
            // has no "(disabled)" suffix.
            Assert.Contains("Right/Upgrade icon_upgrade\n", look);
            Block.UnblockUI(GamePlayBlockItemUITypes.PanelActionWorkButton);
            game.Wait(0.1f);
            Assert.Contains("Work(Clone) work_fish\n", game.Look());
            // BlockAllUI disables even the Upgrade button that was re-enabled, and UnblockAllUI
            // restores it.
            Block.BlockAllUI();
            game.Wait(0.1f);
            Assert.Contains("Right/Upgrade icon_upgrade (disabled)", game.Look());
            Block.UnblockAllUI();
            game.Wait(0.1f);
            Assert.Contains("Right/Upgrade icon_upgrade\n", game.Look());
        }

        [Fact]
        public void SellAllButtonNearestTheDesiredPositionComesFirst()
        {
            using var game = Level("6");
            game.Click(GameManager.I.GetObjects<TradingPostObject>().First());
            game.Wait(0.5f);
            game.Do("click Act(Clone)");
            game.Wait(0.3f);
            // The "desired_position:x;y" argument is expected to order the Sell All buttons
            // nearest-first. The result is returned as the names of their parent rows.
            string[] Rows(string position) => Block.GetUIItems(GamePlayBlockItemUITypes.PanelSellItemSoldAllButton, "desired_position:" + position).Select(x => x.transform.parent.name).ToArray();
            // Moving the desired point from y = -1000 to y = 2000 reverses the order of the two
            // rows.
            Assert.Equal(new[] { "Row2", "Row1" }, Rows("0;-1000"));
            Assert.Equal(new[] { "Row1", "Row2" }, Rows("0;2000"));
        }

        [Fact]
        public void DialogsCloseByNameAndReportTheAnswer()
        {
            using var game = Level("6");
            var windows = RENDATIA_WindowManager.I;
            var yesNo = windows.GetWindow("PanelYesNo").GetComponent<PanelYesNo>();
            bool? answer = null;
            // OnResultClose reports the button pressed: No gives false and Yes gives true. Each
            // click also closes the window.
            yesNo.OnResultClose += x => answer = x;
            yesNo.Init("Leave the island?");
            windows.OpenWindow(windowName: "PanelYesNo");
            Assert.Contains("PanelYesNo/message: Leave the island?", game.Look());
            game.Do("click No");
            Assert.False(answer);
            Assert.False(windows.IsOpenOrOpening("PanelYesNo"));
            // The window is reopened without a second Init before Yes is clicked.
            windows.OpenWindow(windowName: "PanelYesNo");
            game.Do("click Yes");
            Assert.True(answer);

            var ok = windows.GetWindow("PanelCommonOk").GetComponent<PanelCommonOk>();
            bool done = false;
            // OnOk fires when Ok is clicked, and the window closes.
            ok.OnOk += () => done = true;
            ok.Init("Well done");
            windows.OpenWindow(windowName: "PanelCommonOk");
            Assert.Contains("PanelCommonOk/messageText: Well done", game.Look());
            game.Do("click PanelCommonOk/Ok");
            Assert.True(done);
            Assert.False(windows.IsOpenOrOpening("PanelCommonOk"));
        }
    }
}
