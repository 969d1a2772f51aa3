/*
 * Checks the level scene itself: the start window, and the clock that runs only after the first
 * click on the ground. It covers what selecting and hovering over objects shows, how an
 * unreachable building is marked, and clearing a stone to open the path to it. The last test
 * builds a small path graph directly and asks the overseer for paths on it. The tests read the
 * screen as Look prints it and the game's own managers, and they advance time with Wait and
 * WaitUntil.
 */
using System.Linq;
using Map;
using UnityEngine;
using Xunit;
using static Program.Tests.Game;

namespace Program.Tests
{
    public class GameSceneTests
    {
        [Fact]
        public void LevelLoadsAndTheClickAfterTheStartWindowStartsTheClock()
        {
            // Level 1 opens its start window with two workers, 25 coins and two target tasks in
            // this order.
            using var game = new Game("Game", "1");
            var look = game.Look();
            Assert.Contains("PanelStart/Level: Level 1", look);
            Assert.Contains("workerCountText: 2/2", look);
            Assert.Equal(25, Coins);
            Assert.Equal(new[] { "act_produce_green_coconut", "act_build_cleaning_shop01" }, LevelTaskController.I.TargetTasks.Select(x => x.Key));
            game.Do("click Ok");
            Assert.Contains("StartTip: Click to start", game.Look());
            game.Wait(1);
            // After Ok the tip shows, but the clock only starts with the click on the ground.
            Assert.False(GameManager.I.GameStarted);
            game.Do("click Ground");
            game.Wait(1);
            // One second of frames gives a PassedTime close to 1, with room for frame steps.
            Assert.InRange(GameManager.I.PassedTime, 0.9f, 1.1f);
            look = game.Look();
            Assert.Contains("Hint(Clone)/text: Click the coconut farm", look);
            Assert.Contains("Canvas/Guide", look);
        }

        [Fact]
        public void SelectedObjectShowsItsActionsAndHoverAndGroundClickAreApart()
        {
            using var game = Level("6");
            game.Click(Object<FishermansHutObject>());
            game.Wait(0.5f);
            var look = game.Look();
            Assert.Contains("objectNameText: Fisherman's hut", look);
            Assert.Contains("Left/Work(Clone)/Workers/countText: 1", look);
            Assert.Contains("Right/Upgrade/Cost/countText: 60", look);
            Assert.Contains("Right/Upgrade icon_upgrade\n", look);
            Assert.Contains("building_selected", UnityEngine.Player.Sounds);

            // Taking 150 of the 200 coins leaves 50, below the upgrade cost of 60, so the disabled
            // icon shows.
            GameManager.I.TakeResources(new System.Collections.Generic.List<Resource> { new Resource(Resource.Types.Coin, 150) }, null);
            Assert.Contains("Right/Upgrade icon_upgrade_d (disabled)", game.Look());

            // Hovering over the dry tree adds a select sprite to it while the selected hut keeps
            // its own.
            Player.Hover(Object<ObstacleDryTreeObject>().gameObject);
            game.Wait(0.1f);
            look = game.Look();
            Assert.Matches(@"obst_dry_tree01\(Clone\) \(850, 850\) \+selectSprite", look);
            Assert.Matches(@"fishermans_hut01\(Clone\) \(650, 750\).*\+selectSprite", look);

            game.Do("click Ground");
            game.Wait(0.5f);
            // A click on the ground clears the selection and closes the object panel.
            Assert.DoesNotContain("objectNameText", game.Look());
        }

        [Fact]
        public void UnreachableObjectShowsRedWithPathMarksAndTheNotice()
        {
            using var game = Level("6");
            var bungalow = Object<BungalowObject>();
            // In level 6 the stone blocks the way to the bungalow, but the hut can be reached.
            Assert.True(bungalow.PathBlocked);
            Assert.False(Object<FishermansHutObject>().PathBlocked);
            game.Click(bungalow);
            var look = game.Look();
            Assert.Contains("+redSelectSprite", look);
            Assert.Contains("PanelPathBlocked/Text: The workers cannot get there", look);
            // Eight path markers show the way up to the block.
            Assert.Equal(8, look.Split('\n').Count(x => x.Contains("PathMarker(Clone)")));
            // After three seconds both the markers and the notice are gone.
            game.Wait(3);
            look = game.Look();
            Assert.DoesNotContain("PathMarker", look);
            Assert.DoesNotContain("PanelPathBlocked", look);
            game.Do("click Ground");
            game.Click(bungalow);
            // Finds the single no_path image, whose scale pulses while the bungalow is selected.
            var pulse = UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Image>().Single(x => x.sprite != null && x.sprite.name == "no_path").transform;
            bungalow.StopNoPathPulsate();
            var scale = pulse.localScale;
            game.Wait(0.5f);
            // Once the pulse has been stopped, its scale stays the same for half a second.
            Assert.Equal(scale, pulse.localScale);
        }

        [Fact]
        public void ClearedStoneGoesItsCoinsReachTheBarAndThePathOpens()
        {
            using var game = Level("6");
            var stone = Object<ObstacleStoneObject>();
            game.Click(stone);
            game.Wait(0.5f);
            // The stone's work offers 20 coins.
            Assert.Contains("Left/Work(Clone)/giveValueText: 20", game.Look());
            game.Do("click Work(Clone)");
            Assert.Contains("Worker(Clone)", game.Look());
            game.WaitUntil(() => stone == null);
            // The stone is gone while the coins are still at 200; the 20 coins reach the counter
            // afterwards.
            Assert.Equal(200, Coins);
            game.WaitUntil(() => Coins == 220);
            // Removing the stone opens the path to the bungalow.
            Assert.False(Object<BungalowObject>().PathBlocked);
        }

        [Fact]
        public void WorkerClearingTheStonePlaysItsMineSoundWhileItWorks()
        {
            using var game = Level("6");
            var stone = Object<ObstacleStoneObject>();
            game.Order(stone, "work_coin");
            game.WaitUntil(() => UnityEngine.Player.Sounds.Contains("worker_mine"));
            // The sound plays while the stone is still there, during the work itself.
            Assert.True(stone);
        }

        [Fact]
        public void PathGoesAroundAnOccupiedNodeAndThereIsNoneWhenTheGraphIsCut()
        {
            using var game = Level("6");
            // Four nodes at the corners of a 100-unit square.
            var nodes = new[] { new Vector2(0, 0), new Vector2(100, 0), new Vector2(100, 100), new Vector2(0, 100) }.Select(p => new Node(p)).ToArray();
            var graph = new Graph();
            // Joins each node to the next one, with 3 wrapping round to 0, which closes the
            // square.
            for (int i = 0; i < 4; i++) graph.AddNode(nodes[i], nodes[(i + 1) % 4]);
            // With node 1 occupied, the only free way from 0 to 2 goes through 3.
            nodes[1].IsFree = false;
            Assert.Equal(new[] { nodes[0], nodes[3], nodes[2] }, OverseerController.I.GetPathForCharacter(nodes[0], nodes[2]));
            graph.RemoveNode(nodes[3]);
            // Without node 3 there is no free way from 0 to 2, so no path comes back.
            Assert.Null(OverseerController.I.GetPathForCharacter(nodes[0], nodes[2]));
            // With the third argument true, the path goes through the occupied node 1.
            Assert.Equal(new[] { nodes[0], nodes[1], nodes[2] }, OverseerController.I.GetPathForCharacter(nodes[0], nodes[2], true));
        }
    }
}
