/*
 * Checks the map scene: the islands take their colour from the last level passed in the save, and
 * the clouds drift. The Campaign button follows the project settings, and the Extras, Credits and
 * Concepts windows open and close. The saved level and the setting are changed first, then the
 * save is reopened with Restart or the Map scene is loaded again, so the screen shows the new
 * values.
 */
using Xunit;

namespace Program.Tests
{
    public class MapTests
    {
        [Fact]
        public void MapShowsIslandsByTheSavedLevelAndDriftingClouds()
        {
            using var game = new Game();
            // With level 3 saved as passed, island 2 is in colour and island 3 is grey.
            GlobalSingletonBehaviour<UserData>.I.SetLastLevelPassed(3);
            using var again = game.Restart();
            var before = again.Look();
            Assert.Contains("Island2: island2_color", before);
            Assert.Contains("Island3: island3_grey", before);
            Assert.Contains("Logo: logo_en", before);
            Assert.Contains("Cloud1: cloud (261, 920)", before);
            again.Wait(2);
            // The cloud moved 80 units in two seconds, which is 40 per second.
            Assert.Contains("Cloud1: cloud (341, 920)", again.Look());
        }

        [Fact]
        public void CampaignButtonFollowsProjectSettings()
        {
            using var game = new Game();
            Assert.Contains("Campaign (disabled)", game.Look());
            GlobalSingletonBehaviour<ProjectSettings>.I.isAllLevelsEnabled = true;
            // Loading the map again makes the button read the changed setting.
            UnityEngine.SceneManagement.SceneManager.LoadScene("Map");
            Assert.DoesNotContain("Campaign (disabled)", game.Look());
        }

        [Fact]
        public void ExtrasLoadConceptsAndWindowsClose()
        {
            using var game = new Game();
            game.Do("click Extras");
            Assert.Contains("PanelExtras/Ok", game.Look());
            // Ok closes Extras before Credits is opened.
            game.Do("click Ok", "click Credits");
            Assert.DoesNotContain("PanelExtras", game.Look());
            Assert.Contains("PanelCredits/Text: Credits", game.Look());
            game.Do("click Close", "click Extras", "click Concepts");
            // Concepts loads its own scene.
            Assert.Contains("scene: Concepts", game.Look());
        }
    }
}
