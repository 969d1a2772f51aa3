/*
 * The map's slot for one type of running bonus.
 */
using UnityEngine;

public class GameBonusElement : MonoBehaviour
{
    [SerializeField] private GameBonus.GameBonusTypes bonusType;

    public GameBonus.GameBonusTypes BonusType => bonusType;
}
