/*
 * Shows the slot hint. On enable it records in UserData that the hint was shown and fills the
 * label with two localized lines, and OK closes the window.
 */
using UnityEngine;
using TMPro;

public class PanelSlotsHint : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI text;

    private void OnEnable()
    {
        GlobalSingletonBehaviour<UserData>.I.SlotsHintPanelShown = true;
        text.text = LocalizationManager.GetLocalizedString("slot_hint_02") + System.Environment.NewLine
            + LocalizationManager.GetLocalizedString("slot_hint_03");
    }

    public void OnButtonOkClicked()
    {
        LocalSingletonBehaviour<RENDATIA.RENDATIA_WindowManager>.I.CloseWindow(windowName: "PanelSlotsHint");
    }
}
