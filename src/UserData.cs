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
        return Flag($"level_3_stars_{level}");
    }

    public void SaveLevel3StarsStatus(int level, bool value)
    {
        SetFlag($"level_3_stars_{level}", value);
    }

    public bool GetPuzzleStatus(int level)
    {
        return Flag($"puzzle_{level}");
    }

    public void SetPuzzleStatus(int level, bool value)
    {
        SetFlag($"puzzle_{level}", value);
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
        get => Flag("first_slots_spin", true);
        set => SetFlag("first_slots_spin", value);
    }

    public bool SlotsHintPanelShown
    {
        get => Flag("slots_hint_shown");
        set => SetFlag("slots_hint_shown", value);
    }

    public bool OpenEquipmentPanelShown
    {
        get => Flag("open_equipment_shown");
        set => SetFlag("open_equipment_shown", value);
    }

    public bool GetBuyBoostHintStatus()
    {
        return Flag("buy_boost_hint");
    }

    public void SetBuyBoostHintStatus(bool value)
    {
        SetFlag("buy_boost_hint", value);
    }

    public bool GetAppearPanelBoostsHintStatus()
    {
        return Flag("appear_boosts_hint");
    }

    public void SetAppearPanelBoostsHintStatus(bool value)
    {
        SetFlag("appear_boosts_hint", value);
    }

    private static bool Flag(string key, bool defaultValue = false)
    {
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
    }

    private static void SetFlag(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }
}
