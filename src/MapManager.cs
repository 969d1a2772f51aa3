/*
 * The map scene's manager: as the map loads it colours the islands by the saved progress and shows
 * the stars earned.
 */
using TMPro;
using UnityEngine;

public class MapManager : LocalSingletonBehaviour<MapManager>
{
    [SerializeField] private TextMeshProUGUI starsText;
    [SerializeField] private IslandObject[] islands;

    private void Start()
    {
        foreach (var island in islands)
        {
            island.UpdateIsland();
        }
        SetStarsCount(GlobalSingletonBehaviour<UserData>.I.GetEarnedStars());
    }

    public void SetStarsCount(int count)
    {
        starsText.text = count.ToString();
    }
}
