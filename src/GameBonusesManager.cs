/*
 * Runs the bought bonuses as GameBonus timers; buying a bonus that runs already adds to its time.
 * The timers run on real time, so they are kept in PlayerPrefs and go on in the levels and in later
 * runs. The building-cost and production-speed values are the percent of the strongest running
 * bonus of that kind: 10, 20 or 30.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

public class GameBonusesManager : GlobalSingletonBehaviour<GameBonusesManager>
{
    private const string KEY = "game_bonuses";

    private List<GameBonus> bonuses;

    private List<GameBonus> Bonuses => bonuses ??= JsonConvert.DeserializeObject<List<GameBonus>>(PlayerPrefs.GetString(KEY, "[]"));

    public void StartBonus(GameBonus.GameBonusTypes type)
    {
        Bonuses.RemoveAll(x => x.BonusOver());
        var bonus = Bonuses.FirstOrDefault(x => x.BonusType == type);
        if (bonus != null)
        {
            bonus.AddDuration(GameBonus.BASE_DURATION);
        }
        else
        {
            Bonuses.Add(new GameBonus(type, System.DateTime.UtcNow));
        }
        PlayerPrefs.SetString(KEY, JsonConvert.SerializeObject(Bonuses));
    }

    public bool BonuseIsActive(GameBonus.GameBonusTypes type)
    {
        return Bonuses.Any(x => x.BonusType == type && !x.BonusOver());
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
