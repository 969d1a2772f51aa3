/*
 * Fills a work bar with the ratio of current to maximum charges when the bound action is a sandbox
 * refresh.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using TMPro;

///-----------------------------------------------------------------------------------
public class RefreshSandboxObjectActionItemUI : ObjectActionItemUI
{
    [SerializeField]
    private Image workbarFillImage;
    
    ///-----------------------------------------------------------------------------------
    public override void AdditionalInit()
    {
        int currentCharges = 0;
        int maxCharges = 0;
        
        if(Action is RefreshSandboxAction)
        {
            currentCharges = (Action as RefreshSandboxAction).CurrentCharges;
            maxCharges = (Action as RefreshSandboxAction).MaxCharges;
        }

        // For example, 2 charges of 5 give a fill of 0.4.
        workbarFillImage.fillAmount = (float)currentCharges / maxCharges;
    }
}
