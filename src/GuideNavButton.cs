/*
 * A numbered navigation button: Init shows its 1-based page number, and a click raises OnClicked
 * with that number.
 */
using System;
using TMPro;
using UnityEngine;

public class GuideNavButton : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI numberText;
    
    private int number;
    public int Number => number;

    /// <summary>
    /// The empty default handler lets OnClick raise the event without a null check.
    /// </summary>
    public event Action<int> OnClicked = a => { };
    
    #region Main

    public void Init(int number)
    {
        this.number = number;
        numberText.text = number.ToString();
    }
    
    #endregion
    
    #region UI

    public void OnClick()
    {
        OnClicked(number);
    }
    
    #endregion
}
