/*
 * Pulses the object's scale up by a fifth and back, over duration seconds, each time Play is called.
 */
using System.Collections;
using UnityEngine;

public class Scaller : MonoBehaviour
{
    [SerializeField] private float duration = 0.3f;

    public void Play()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        StopAllCoroutines();
        StartCoroutine(Pulse());
    }

    private IEnumerator Pulse()
    {
        for (float t = 0f; t < duration; t += Time.unscaledDeltaTime)
        {
            transform.localScale = Vector3.one * (1f + 0.2f * Mathf.Sin(t / duration * Mathf.PI));
            yield return null;
        }
        transform.localScale = Vector3.one;
    }
}
