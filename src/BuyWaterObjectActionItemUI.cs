/*
 * Fills a work bar with the ratio of current to maximum water for one of three buy-water action
 * types, after the base button setup has run. Each action type is checked in turn, and the first
 * type that matches supplies both numbers.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.UI;

///-----------------------------------------------------------------------------------
public class BuyWaterObjectActionItemUI : ObjectActionItemUI
{
    [SerializeField]
    private Image workbarFillImage;
    
    ///-----------------------------------------------------------------------------------
    public override void AdditionalInit()
    {
        int curWater = 0;
        int maxWater = 0;
        
        if(Action is BuyWaterBambooThicketsAction)
        {
            curWater = (Action as BuyWaterBambooThicketsAction).CurrentWater;
            maxWater = (Action as BuyWaterBambooThicketsAction).MaxWater;
        } 
        else if (Action is BuyWaterCoconutFarmAction)
        {
            curWater = (Action as BuyWaterCoconutFarmAction).CurrentWater;
            maxWater = (Action as BuyWaterCoconutFarmAction).MaxWater;
        }
        else if (Action is BuyWaterJungleAction)
        {
            curWater = (Action as BuyWaterJungleAction).CurrentWater;
            maxWater = (Action as BuyWaterJungleAction).MaxWater;
        }

        // The float cast keeps the division from being done on integers: 3 of 10 water gives 0.3
        // here, while integer division would give 0.
        workbarFillImage.fillAmount = (float)curWater / maxWater;
    }
}
