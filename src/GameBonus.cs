/*
 * A timed bonus stores its type, a UTC start time and a duration in seconds. Whether it is still
 * running is worked out from whole seconds elapsed since the start.
 */
using System;
using UnityEngine;

[Serializable]
public class GameBonus
{
    public enum GameBonusTypes
    {
        ProductionSpeed1,
        ProductionSpeed2,
        ProductionSpeed3,
        BuildingCost1,
        BuildingCost2,
        BuildingCost3,
        ResourceCost1,
        ResourceCost2,
        ResourceCost3,
        WithoutThiefs
    }

    /// <summary>
    /// Thirty minutes, in seconds.
    /// </summary>
    public const int BASE_DURATION = 1800;

    public GameBonusTypes BonusType;
    public DateTime UsedTime;
    public int Duration;

    public GameBonus(GameBonusTypes bonusType, DateTime usedTime)
    {
        BonusType = bonusType;
        UsedTime = usedTime;
        Duration = BASE_DURATION;
    }

    /// <summary>
    /// Moves the start to now and carries over the remaining time, none once it has run out:
    /// duration 1800 with 600 passed, plus 1800, becomes 3000 from now.
    /// </summary>
    public void AddDuration(int duration)
    {
        var passedTime = PassedTime();
        UsedTime = DateTime.UtcNow;
        Duration = Mathf.Clamp(Duration - passedTime, 0, int.MaxValue) + duration;
    }

    public int PassedTime()
    {
        TimeSpan timeSpan = DateTime.UtcNow - UsedTime;
        // Cuts off the fractional seconds.
        return (int)timeSpan.TotalSeconds;
    }

    public bool BonusOver()
    {
        return PassedTime() >= Duration;
    }
}
