/*
 * Labels a button with an action's text and raises OnClick with that action; Init must run before
 * any click.
 */
using System;
using UnityEngine;
using TMPro;

public class ButtonObjectAction : MonoBehaviour
{
    public event Action<BaseObjectAction> OnClick = delegate { };

    [SerializeField] private TextMeshProUGUI text;
    private BaseObjectAction action;

    public void Init(BaseObjectAction action)
    {
        this.action = action;
        text.text = action.ToString();
    }

    public void OnClickMethod()
    {
        OnClick(action);
    }
}
