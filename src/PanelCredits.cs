/*
 * Closes the credits window by name through the scene's window manager.
 */
using UnityEngine;

public class PanelCredits : MonoBehaviour
{
    public void Close()
    {
        LocalSingletonBehaviour<RENDATIA.RENDATIA_WindowManager>.I.CloseWindow(null, null, "PanelCredits", false, false);
    }
}
