/*
 * Plays the game's sound effects by name.
 */
using UnityEngine;

public class AudioWrapper : GlobalSingletonBehaviour<AudioWrapper>
{
    private AudioSource source;

    protected override void DoAwake()
    {
        // All sound effects share the one AudioSource that is added on awake.
        source = gameObject.AddComponent<AudioSource>();
    }

    public void PlaySfx(string name)
    {
        // The clip is loaded from Resources/Sounds by name on every call, and PlayOneShot lets the
        // effects overlap.
        source.PlayOneShot(Resources.Load<AudioClip>($"Sounds/{name}"));
    }
}
