// Visitors of a level: a thief that steals or is chased off, birds that give a feather when a
// dropping one is clicked, and the level's puzzle piece, collected once and kept.
using UnityEngine;
using Xunit;
using static Program.Tests.Game;

namespace Program.Tests
{
    public class VisitorTests
    {
        [Fact]
        public void ThiefFromOffScreenStealsTheDearestGoodsAndRunsAway()
        {
            using var game = Level("6");
            // Shortly after the R key, a danger icon marks the thief's entry point at (400, 100)
            // before the thief is in view.
            game.Do("key R", "wait 0.5");
            Assert.Contains("CanvasUI/DangerousIcon(Clone): danger (400, 100)", game.Look());
            var thief = UnityEngine.Object.FindObjectOfType<Thief>();
            // Once the thief turns back, it carries the fish icon, fish storage reads 0/50 and the
            // danger icon is gone.
            game.WaitUntil(() => thief.Stage == Thief.Stages.Returning);
            var look = game.Look();
            Assert.Contains("CanvasUI/ResourceIcon(Clone): resource_fish", look);
            Assert.Contains("Capacity/Text: 0/50", look);
            Assert.DoesNotContain("DangerousIcon", look);
            // !thief relies on Unity's destroyed-object check, so this waits until the thief is
            // removed; its carried icon goes with it.
            game.WaitUntil(() => !thief);
            Assert.DoesNotContain("ResourceIcon", game.Look());
        }

        [Fact]
        public void ClickedThiefRunsOffEmptyHanded()
        {
            using var game = Level("6");
            // A thief clicked three seconds in turns back at once. After it leaves, bamboo and
            // fish are still 6 and 4.
            game.Do("key R", "wait 3", "click Thief(Clone)");
            var thief = UnityEngine.Object.FindObjectOfType<Thief>();
            Assert.Equal(Thief.Stages.Returning, thief.Stage);
            game.WaitUntil(() => !thief);
            Assert.Equal(6, Count(Resource.Types.Bamboo));
            Assert.Equal(4, Count(Resource.Types.Fish));
        }

        [Fact]
        public void ThiefChasedOffBeforeItComesOnScreenTakesItsWarningIconAway()
        {
            using var game = Level("6");
            // This click comes at 0.3 seconds, while the danger icon still shows. The icon must be
            // gone a tenth of a second after the thief is destroyed.
            game.Do("key R", "wait 0.3", "click Thief(Clone)");
            var thief = UnityEngine.Object.FindObjectOfType<Thief>();
            game.WaitUntil(() => !thief);
            game.Wait(0.1f);
            Assert.DoesNotContain("DangerousIcon", game.Look());
        }

        [Fact]
        public void ClickOnADroppingBirdGivesAFeatherAndTheBirdDiesAtItsLifetime()
        {
            using var game = Level("6");
            game.Do("key F", "wait 1");
            var bird = UnityEngine.Object.FindObjectOfType<Bird>();
            float x = bird.transform.position.x;
            // The first click gives one feather and shows its resource element. A second click on
            // the same bird adds nothing.
            game.Click(bird);
            Assert.Contains("ResourceElement(Clone)/iconResources: resource_feather", game.Look());
            Assert.Equal(1, Count(Resource.Types.Feather));
            game.Click(bird);
            Assert.Equal(1, Count(Resource.Types.Feather));
            game.Wait(1);
            // A second after the click, the bird has moved more than 400 units left. It must then
            // be destroyed within 15 seconds.
            Assert.True(bird.transform.position.x < x - 400);
            game.WaitUntil(() => !bird, 15);
        }

        [Fact]
        public void BirdWithoutDropGivesNothing()
        {
            using var game = Level("6");
            // The bird that flies after 46 seconds of level time drops nothing, so a click on it
            // gives no feather.
            game.WaitUntil(() => GameManager.I.PassedTime > 46, 60);
            game.Click(UnityEngine.Object.FindObjectOfType<Bird>());
            Assert.Equal(0, Count(Resource.Types.Feather));
        }

        [Fact]
        public void CollectedPuzzlePieceFliesToTheLevelPanelAndIsSaved()
        {
            using var game = Level("6");
            game.Do("click puzzle01(Clone)", "wait 0.2");
            var look = game.Look();
            Assert.Contains("FlyingPuzzle(Clone)/icon: puzzle", look);
            Assert.DoesNotContain("puzzle01", look);
            // The puzzle status is saved as soon as the piece is clicked, before the flying icon
            // reaches the level panel.
            Assert.True(GlobalSingletonBehaviour<UserData>.I.GetPuzzleStatus(6));
            // The flying icon is gone once the panel's found indicator is active.
            game.WaitUntil(() => GameGUIManager.I.PanelLevelState.PuzzleFoundedIndicator.activeSelf);
            look = game.Look();
            Assert.Contains("PanelLevelState/Puzzle: puzzle_found", look);
            Assert.DoesNotContain("FlyingPuzzle", look);
        }

        [Fact]
        public void CollectedPuzzlePieceIsNotOfferedAgain()
        {
            using var game = new Game();
            // The piece is marked as collected before level 6 loads. The level then omits it,
            // while the level panel still shows its puzzle entry.
            GlobalSingletonBehaviour<UserData>.I.SetPuzzleStatus(6, true);
            using var level = game.Restart("Game", "6");
            level.Do("click Ok");
            var look = level.Look();
            Assert.DoesNotContain("puzzle01", look);
            Assert.Contains("PanelLevelState/Puzzle", look);
        }
    }
}
