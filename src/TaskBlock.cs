/*
 * Shows a task's text and icon. The icon's scale is chosen by the task's action key.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using TMPro;

///-----------------------------------------------------------------------------------
public class TaskBlock : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI text;
    [SerializeField]
    private Image icon;

    ///-----------------------------------------------------------------------------------
    public void SetText(string value)
    {
        text.text = value;
    }

    ///-----------------------------------------------------------------------------------
    public void SetIcon(Sprite value, string actionKey)
    {
        icon.sprite = value;

        // Build icons are drawn at full size, while produce and save-up icons are drawn at 0.75.
        // Any other key keeps whatever scale the block had before, so a reused block can carry
        // over an earlier scale.
        if (actionKey.Contains("act_build_"))
        {
            icon.rectTransform.localScale = new Vector3(1, 1, 1);
        }
        else if (actionKey.Contains("act_produce_"))
        {
            icon.rectTransform.localScale = new Vector3(0.75f, 0.75f, 1.0f);
        }
        else if (actionKey.Contains("act_save_up_"))
        {
            icon.rectTransform.localScale = new Vector3(0.75f, 0.75f, 1.0f);
        }
    }

}
