/*
 * A screen cover for scene changes: ForceFadeIn shows it at once, FadeOut clears it over time.
 */
using System.Collections;
using UnityEngine;

public class FadeManager : LocalSingletonBehaviour<FadeManager>
{
    [SerializeField] private CanvasGroup cover;

    public void ForceFadeIn()
    {
        cover.gameObject.SetActive(true);
        cover.alpha = 1f;
    }

    public IEnumerator FadeOut(float duration)
    {
        for (float t = 0f; t < duration; t += Time.unscaledDeltaTime)
        {
            cover.alpha = 1f - t / duration;
            yield return null;
        }
        cover.alpha = 0f;
        cover.gameObject.SetActive(false);
    }
}
