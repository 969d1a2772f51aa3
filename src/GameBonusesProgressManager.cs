/*
 * Turns a finished level's stars into progress: stars beyond the level's best so far are added to the
 * earned stars and the best is kept, and a level passed with stars becomes the last passed level.
 * LastCountStars is the star count the map showed last.
 */
public class GameBonusesProgressManager : GlobalSingletonBehaviour<GameBonusesProgressManager>
{
    public int LastCountStars { get; set; }

    public void AddStars(int stars, int level)
    {
        var userData = GlobalSingletonBehaviour<UserData>.I;
        int best = userData.GetLevelStars(level);
        if (stars > best)
        {
            userData.SetLevelStars(level, stars);
            userData.AddEarnedStars(stars - best);
        }
        if (stars > 0 && level > userData.GetLastLevelPassed())
        {
            userData.SetLastLevelPassed(level);
        }
    }
}
