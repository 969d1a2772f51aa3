/*
 * Fills a work bar with the share of coins already put into a bungalow repair.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.UI;
using TMPro;

///-----------------------------------------------------------------------------------
public class RepairBungalowObjectActionItemUI : ObjectActionItemUI
{
    [SerializeField]
    private Image workbarFillImage;
    
    ///-----------------------------------------------------------------------------------
    public override void AdditionalInit()
    {
        // This button must only be bound to a RepairBungalowAction. For example, 250 of 1000 coins
        // gives a fill of 0.25.
        int curCoins = (Action as RepairBungalowAction).CurrentCoinUse;
        int maxCoins = (Action as RepairBungalowAction).MaxCoinUse;

        workbarFillImage.fillAmount = (float)curCoins / maxCoins;
    }
}
