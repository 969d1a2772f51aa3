/*
 * Closes the PanelBonusAppearHint window when its OK button is pressed.
 */
using UnityEngine;

public class PanelBonusAppearHint : MonoBehaviour
{
    public void OnButtonOkClicked()
    {
        LocalSingletonBehaviour<RENDATIA.RENDATIA_WindowManager>.I.CloseWindow(windowName: "PanelBonusAppearHint");
    }
}
