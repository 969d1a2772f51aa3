/*
 * Moves between scenes and carries what the next scene needs: the level the game scene plays, and
 * whether the map has new stars to show.
 */
using UnityEngine.SceneManagement;

public class TransitionManager : GlobalSingletonBehaviour<TransitionManager>
{
    public int TargetLevel { get; set; } = 1;

    public bool MustShowStarsProgress { get; set; }

    public void LoadMap()
    {
        SceneManager.LoadScene("Map");
    }

    public void LoadConcepts()
    {
        SceneManager.LoadScene("Concepts");
    }

    public void LoadSoundtracks()
    {
        SceneManager.LoadScene("Soundtracks");
    }
}
