/*
 * Level tasks and the end of a level: tasks, pins, the finish window, stars by time, the saved
 * progress the map shows on the next run, and the 3-star award.
 */
using System.Collections.Generic;
using System.Linq;
using Map;
using UnityEngine;
using Xunit;
using static Program.Tests.Game;

namespace Program.Tests
{
    public class TaskTests
    {
        /// <summary>
        /// Shortcut to the level's task controller; TargetTasks is indexed in the order the level
        /// lists its tasks.
        /// </summary>
        private static LevelTaskController Tasks => LevelTaskController.I;

        /// <summary>
        /// Builds a one-entry coin list in the form that TakeResources and AddResources accept.
        /// </summary>
        private static List<Resource> Coins(int count) => new List<Resource> { new Resource(Resource.Types.Coin, count) };

        [Fact]
        public void TasksShowWithPinsAndCountUpAsTheyAreDone()
        {
            using var game = Level("6");
            var look = game.Look();
            Assert.Contains("Task(Clone)/text: Produce fish 0/6", look);
            Assert.Contains("Task(Clone)/text: Build a weaving workshop 0/1", look);
            Assert.Contains("Pin(Clone) (650, 830)", look);
            Assert.Contains("Pin(Clone) (1450, 830)", look);

            var stone = GameManager.I.GetObjects<ObstacleStoneObject>().First();
            // Work is started on the stone and the hut in turn. Each needs its own click, a
            // half-second wait for the action panel, and then the Work button.
            foreach (var target in new BaseInObject[] { stone, GameManager.I.GetObjects<FishermansHutObject>().First() })
            {
                game.Click(target);
                game.Wait(0.5f);
                game.Do("click Work(Clone)");
            }
            Assert.DoesNotContain("Pin(Clone) (650, 830)", game.Look());
            // stone == null uses Unity's destroyed-object comparison, so this also waits for the
            // stone to be removed after its work.
            game.WaitUntil(() => Tasks.TargetTasks[0].Current == 1 && stone == null);
            Assert.Contains("Task(Clone)/text: Produce fish 1/6", game.Look());

            // The chosen building place is the one whose actions include the weaving workshop
            // build.
            game.Click(GameManager.I.GetObjects<BuildingPlace>().First(x => x.ObjectActions.Any(a => a is BuildWeavingWorkshopAction)));
            game.Wait(0.5f);
            // The build button has no fixed name here. The Look line ending in the build icon is
            // found, and its clickable name is cut from index 3 up to the first ']'.
            var build = game.Look().Split('\n').First(x => x.EndsWith(" build_weaving_workshop"));
            game.Do("click " + build.Substring(3, build.IndexOf(']') - 3));
            game.WaitUntil(() => Tasks.TargetTasks[1].Done);
            Assert.Contains("Task(Clone)/text: Build a weaving workshop 1/1", game.Look());
            Assert.Contains("complete_task", Player.Sounds);
            // The fish task is still at 1/6, so finishing the workshop task alone must not end the
            // level.
            Assert.False(GameManager.I.GameIsEnd);
        }

        [Fact]
        public void LastTaskEndsTheLevelWithStarsThatTheMapShowsNextRun()
        {
            using var game = Level("1");
            // UpdateTask alone leaves the level running. UpdateTaskSet for the cleaning shop is
            // expected to finish the last task at once, with a time of 00:00 and the third star.
            Tasks.UpdateTask("act_produce_green_coconut", 4);
            Assert.False(GameManager.I.GameIsEnd);
            Tasks.UpdateTaskSet("act_build_cleaning_shop01", 1);
            var look = game.Look();
            Assert.Contains("PanelFinish/Text: Level complete", look);
            Assert.Contains("PanelFinish/Time: 00:00", look);
            Assert.Contains("PanelFinish/Star3: star", look);

            // The map counts the stars up. It shows 0 a tenth of a second after Ok and 3 after two
            // more seconds.
            game.Do("click PanelFinish/Ok", "wait 0.1");
            Assert.Contains("Stars: 0", game.Look());
            game.Wait(2);
            Assert.Contains("Stars: 3", game.Look());

            // After the restart, the map is expected to read the saved result: 3 stars, island 2
            // in color and island 3 still grey.
            using var again = game.Restart();
            look = again.Look();
            Assert.Contains("Stars: 3", look);
            Assert.Contains("Island2: island2_color", look);
            Assert.Contains("Island3: island3_grey", look);
        }

        [Fact]
        public void StarsFallAtEachTimeBoundAndNoStarsDoNotPassTheLevel()
        {
            using var game = Level("6");
            // A time scale of 20 lets the 240 seconds of game time pass quickly. Each check runs
            // just past its listed time and expects the listed star count.
            Time.timeScale = 20;
            foreach (var (time, stars) in new[] { (100, "3"), (120, "2"), (180, "1"), (240, "0") })
            {
                game.WaitUntil(() => GameManager.I.PassedTime > time);
                Assert.Contains("PanelLevelState/starsText: " + stars, game.Look());
            }
            // Ending the level after 240 seconds is expected to give no stars. Then no star shows,
            // the last level passed stays 0 and the map skips its star progress.
            Tasks.DoAllTasks();
            var look = game.Look();
            Assert.Contains("PanelFinish/Time: 04:0", look);
            Assert.DoesNotContain("PanelFinish/Star", look);
            Assert.Equal(0, UserData.I.GetLastLevelPassed());
            Assert.False(TransitionManager.I.MustShowStarsProgress);
        }

        [Fact]
        public void UpdateTaskAddsWhileUpdateTaskSetFollowsTheCount()
        {
            using var game = new Game("Game", "9");
            var (coconuts, gold) = (Tasks.TargetTasks[0], Tasks.TargetTasks[1]);
            int completed = 0;
            Tasks.OnTaskComplete += task => completed++;
            // Two updates of 4 would make 8. The count is expected to stop at the target of 6 and
            // mark the task done.
            Tasks.UpdateTask("act_produce_green_coconut", 4);
            Tasks.UpdateTask("act_produce_green_coconut", 4);
            Assert.Equal((6, true), (coconuts.Current, coconuts.Done));

            // The gold task follows the coin count. It is expected at 30 after spending 10, and at
            // 60 and done after adding 40 and spending 50.
            GameManager.I.TakeResources(Coins(10), null);
            Assert.Equal(30, gold.Current);
            GameManager.I.AddResources(Coins(40));
            GameManager.I.TakeResources(Coins(50), null);
            Assert.Equal((60, true), (gold.Current, gold.Done));
            // Both tasks fire OnTaskComplete exactly once, and the level ends when the second
            // completes.
            Assert.Equal(2, completed);
            Assert.True(GameManager.I.GameIsEnd);
        }

        [Fact]
        public void ThreeStarAwardIsGivenOnceAndStarsOnlyBeyondTheBest()
        {
            using var game = new Game("Game", "6");
            // Passing level 6 with 3 stars twice keeps award_stars at 1. The earned stars stay 3,
            // not 6, because a repeat pass adds only stars above the level's best.
            GameManager.I.DoPassLevel(3);
            Assert.Equal(1, PlayerPrefs.GetInt("award_stars"));
            using var again = game.Restart("Game", "6");
            GameManager.I.DoPassLevel(3);
            Assert.Equal(1, PlayerPrefs.GetInt("award_stars"));
            Assert.True(UserData.I.GetLevel3StarsStatus(6));
            Assert.Equal((3, 6), (UserData.I.GetEarnedStars(), UserData.I.GetLastLevelPassed()));
        }
    }
}
