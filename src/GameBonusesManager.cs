/*
 * Runs the bought bonuses as GameBonus timers; buying a bonus that runs already adds to its time.
 * The building-cost and production-speed values are the percent of the strongest running bonus of
 * that kind: 10, 20 or 30.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class GameBonusesManager : GlobalSingletonBehaviour<GameBonusesManager>
{
    private readonly List<GameBonus> bonuses = new List<GameBonus>();

    public void StartBonus(GameBonus.GameBonusTypes type)
    {
        var bonus = bonuses.FirstOrDefault(x => x.BonusType == type && !x.BonusOver());
        if (bonus != null)
        {
            bonus.AddDuration(GameBonus.BASE_DURATION);
        }
        else
        {
            bonuses.Add(new GameBonus(type, DateTime.UtcNow));
        }
    }

    public bool BonuseIsActive(GameBonus.GameBonusTypes type)
    {
        return bonuses.Any(x => x.BonusType == type && !x.BonusOver());
    }

    public int GetBuildingCostBonusValue()
    {
        return Strongest(GameBonus.GameBonusTypes.BuildingCost1, GameBonus.GameBonusTypes.BuildingCost2, GameBonus.GameBonusTypes.BuildingCost3);
    }

    public int GetProductionSpeedBonusValue()
    {
        return Strongest(GameBonus.GameBonusTypes.ProductionSpeed1, GameBonus.GameBonusTypes.ProductionSpeed2, GameBonus.GameBonusTypes.ProductionSpeed3);
    }

    private int Strongest(params GameBonus.GameBonusTypes[] levels)
    {
        for (int i = levels.Length - 1; i >= 0; i--)
        {
            if (BonuseIsActive(levels[i]))
            {
                return (i + 1) * 10;
            }
        }
        return 0;
    }
}
