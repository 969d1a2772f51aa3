/*
 * Counts the player's progress towards awards (three-star levels, goods made, thieves scared off),
 * kept in PlayerPrefs under each award's key.
 */
using UnityEngine;

public class AwardHandler : GlobalSingletonBehaviour<AwardHandler>
{
    public void UpdateAward(string key, int count)
    {
        PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key) + count);
    }
}
