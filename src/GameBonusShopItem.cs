/*
 * A shop entry whose bonus type and star cost are set in the inspector. Its owner refreshes it
 * through UpdateButton. A click raises an event with the item, its type and its cost, and does not
 * spend stars here.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameBonusShopItem : MonoBehaviour
{
    [SerializeField]
    private Image iconImage;

    [SerializeField]
    private Button buyButton;

    [SerializeField]
    private TextMeshProUGUI buyText;

    [SerializeField]
    private GameBonus.GameBonusTypes gameBonusType;

    [SerializeField]
    private int cost;

    /// <summary>
    /// Starts with an empty handler, so Invoke works even when nothing has subscribed.
    /// </summary>
    public event Action<GameBonusShopItem, GameBonus.GameBonusTypes, int> OnButtonBuyClick = delegate (GameBonusShopItem a, GameBonus.GameBonusTypes b, int g) { };

    public Image IconImage => iconImage;

    public void UpdateButton(int stars, bool available)
    {
        // Both checks must pass: with cost 50 and 40 stars, the button stays disabled even when
        // the bonus is available.
        buyButton.interactable = available && stars >= cost;
        buyText.text = cost.ToString();
    }

    public void HandleButtonBuyClick()
    {
        OnButtonBuyClick.Invoke(this, gameBonusType, cost);
    }
}
