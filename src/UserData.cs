/*
 * The player's saved progress, kept in PlayerPrefs so it stays between runs: the last passed level,
 * the stars earned and spent, the levels passed with three stars, the puzzle pieces found, the slot
 * machine's prize values, and which hints have been shown.
 */
using System;
using UnityEngine;

public class UserData : GlobalSingletonBehaviour<UserData>
{
    public GameMode GameMode = GameMode.Normal;

    public event Action<int> OnEarnedStarsChanged = a => { };

    public int GetLastLevelPassed()
    {
        return PlayerPrefs.GetInt("last_level_passed");
    }

    public void SetLastLevelPassed(int level)
    {
        PlayerPrefs.SetInt("last_level_passed", level);
    }

    public int GetEarnedStars()
    {
        return PlayerPrefs.GetInt("earned_stars");
    }

    public void AddEarnedStars(int stars)
    {
        PlayerPrefs.SetInt("earned_stars", GetEarnedStars() + stars);
        OnEarnedStarsChanged(GetEarnedStars());
    }

    public void SubtractEarnedStars(int stars)
    {
        AddEarnedStars(-stars);
    }

    public int GetLevelStars(int level)
    {
        return PlayerPrefs.GetInt($"level_stars_{level}");
    }

    public void SetLevelStars(int level, int stars)
    {
        PlayerPrefs.SetInt($"level_stars_{level}", stars);
    }

    public bool GetLevel3StarsStatus(int level)
    {
        return PlayerPrefs.GetInt($"level_3_stars_{level}") == 1;
    }

    public void SaveLevel3StarsStatus(int level, bool value)
    {
        PlayerPrefs.SetInt($"level_3_stars_{level}", value ? 1 : 0);
    }

    public bool GetPuzzleStatus(int level)
    {
        return PlayerPrefs.GetInt($"puzzle_{level}") == 1;
    }

    public void SetPuzzleStatus(int level, bool value)
    {
        PlayerPrefs.SetInt($"puzzle_{level}", value ? 1 : 0);
    }

    public int GetSlotPrizeValue(SlotPrizeType prizeType)
    {
        return PlayerPrefs.GetInt($"slot_prize_{prizeType}");
    }

    public void AddSlotPrizeValue(SlotPrizeType prizeType, int value)
    {
        PlayerPrefs.SetInt($"slot_prize_{prizeType}", GetSlotPrizeValue(prizeType) + value);
    }

    public void SubtractSlotPrizeValue(SlotPrizeType prizeType, int value)
    {
        AddSlotPrizeValue(prizeType, -value);
    }

    public bool FirstSlotsSpin
    {
        get => PlayerPrefs.GetInt("first_slots_spin", 1) == 1;
        set => PlayerPrefs.SetInt("first_slots_spin", value ? 1 : 0);
    }

    public bool SlotsHintPanelShown
    {
        get => PlayerPrefs.GetInt("slots_hint_shown") == 1;
        set => PlayerPrefs.SetInt("slots_hint_shown", value ? 1 : 0);
    }

    public bool OpenEquipmentPanelShown
    {
        get => PlayerPrefs.GetInt("open_equipment_shown") == 1;
        set => PlayerPrefs.SetInt("open_equipment_shown", value ? 1 : 0);
    }

    public bool GetBuyBoostHintStatus()
    {
        return PlayerPrefs.GetInt("buy_boost_hint") == 1;
    }

    public void SetBuyBoostHintStatus(bool value)
    {
        PlayerPrefs.SetInt("buy_boost_hint", value ? 1 : 0);
    }

    public bool GetAppearPanelBoostsHintStatus()
    {
        return PlayerPrefs.GetInt("appear_boosts_hint") == 1;
    }

    public void SetAppearPanelBoostsHintStatus(bool value)
    {
        PlayerPrefs.SetInt("appear_boosts_hint", value ? 1 : 0);
    }
}
