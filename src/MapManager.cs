/*
 * The map scene's manager: as the map loads it colours the islands by the saved progress and shows
 * the stars earned. After a level that gave stars, the count climbs from what the map showed last.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class MapManager : LocalSingletonBehaviour<MapManager>
{
    [SerializeField] private TextMeshProUGUI starsText;
    [SerializeField] private IslandObject[] islands;

    private IEnumerator Start()
    {
        foreach (var island in islands)
        {
            island.UpdateIsland();
        }
        var progress = GlobalSingletonBehaviour<GameBonusesProgressManager>.I;
        int stars = GlobalSingletonBehaviour<UserData>.I.GetEarnedStars();
        if (GlobalSingletonBehaviour<TransitionManager>.I.MustShowStarsProgress)
        {
            GlobalSingletonBehaviour<TransitionManager>.I.MustShowStarsProgress = false;
            for (int shown = progress.LastCountStars; shown < stars; shown++)
            {
                SetStarsCount(shown);
                yield return new WaitForSeconds(0.5f);
            }
        }
        progress.LastCountStars = stars;
        SetStarsCount(progress.LastCountStars);
    }

    public void SetStarsCount(int count)
    {
        starsText.text = count.ToString();
    }
}
