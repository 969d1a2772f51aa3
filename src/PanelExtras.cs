/*
 * Button handlers for the extras panel: concept art and soundtracks load through the global
 * transition manager, and Ok closes the panel by name.
 */
using RENDATIA;
using UnityEngine;

public class PanelExtras : MonoBehaviour
{
    public void AdditionalCampaign()
    {
    }
    
    public void Concepts()
    {
        GlobalSingletonBehaviour<TransitionManager>.I.LoadConcepts();
    }
    
    public void Soundtracks()
    {
        GlobalSingletonBehaviour<TransitionManager>.I.LoadSoundtracks();
    }
    
    public void Ok()
    {
        LocalSingletonBehaviour<RENDATIA_WindowManager>.I.CloseWindow(null, null, "PanelExtras", false, false);
    }
}
