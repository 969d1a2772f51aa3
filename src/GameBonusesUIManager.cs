/*
 * The map's slots for running bonuses: each bonus type has its element, shown while that bonus runs.
 */
using System.Linq;
using UnityEngine;

public class GameBonusesUIManager : LocalSingletonBehaviour<GameBonusesUIManager>
{
    [SerializeField] private GameBonusElement[] elements;

    private void Start()
    {
        UpdateBonuses();
    }

    /// <summary>
    /// The element of a running bonus of that type, or null.
    /// </summary>
    public GameBonusElement GetBonusElement(GameBonus.GameBonusTypes type)
    {
        return elements.FirstOrDefault(x => x.BonusType == type && x.gameObject.activeSelf);
    }

    public void UpdateBonuses()
    {
        foreach (var element in elements)
        {
            element.gameObject.SetActive(GlobalSingletonBehaviour<GameBonusesManager>.I.BonuseIsActive(element.BonusType));
        }
    }
}
