/*
 * Puts a message into a text field. Ok asks the window manager to close the window named
 * PanelCommonOk and passes OnOk along with the request.
 */
using System;
using RENDATIA;
using TMPro;
using UnityEngine;

public class PanelCommonOk : MonoBehaviour {
    
    [SerializeField] private TextMeshProUGUI messageText;

    public event Action OnOk = () => { };

    public void Init(string message) {
        messageText.text = message;
    }

    public void Ok() {
        LocalSingletonBehaviour<RENDATIA_WindowManager>.I.CloseWindow(null, OnOk, "PanelCommonOk", false, false);
    }
}
