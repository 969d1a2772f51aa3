// The level guide: its window pages through pictures and texts and pauses the clock; a level
// without a guide file has no guide button.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Program.Tests
{
    public class GuideTests
    {
        [Fact]
        public void GuideOpensAtItsFirstPagePagesAndPausesTheClock()
        {
            using var game = new Game("Game", "1");
            // Waits a second after the clock starts, then opens the guide.
            game.Do("click Ok", "click Ground", "wait 1", "click Guide");
            var picture = game.Find("PanelGuide/image").GetComponent<RawImage>();
            var look = game.Look();
            Assert.Contains("PanelGuide/text: Click an object on the island", look);
            // The first page button is disabled, since that page is already showing.
            Assert.Contains("PanelGuide/Pages/Page(Clone) (disabled)", look);
            Assert.Equal("page1", picture.texture.name);
            // Jumping to the third page changes both the picture and the text.
            game.Click(Object.FindObjectsOfType<GuideNavButton>().Single(b => b.Number == 3));
            Assert.Equal("page3", picture.texture.name);
            Assert.DoesNotContain("Click an object", game.Look());
            float time = GameManager.I.PassedTime;
            game.Do("wait 2");
            // While the guide is open, two seconds of waiting leave PassedTime where it was.
            Assert.Equal(time, GameManager.I.PassedTime);
            game.Do("click Close", "wait 1");
            Assert.DoesNotContain("PanelGuide", game.Look());
            // Once the window is closed, the clock moves again by about the one second waited.
            Assert.True(GameManager.I.PassedTime > time + 0.9f);
        }

        [Fact]
        public void LevelWithoutAGuideFileHasNoGuideButton()
        {
            using var game = new Game("Game", "6");
            // Level 6 has no guide file, so the Canvas has no guide button.
            Assert.DoesNotContain("Canvas/Guide", game.Look());
        }
    }
}
