/*
 * Plays a tween over duration seconds of real time: forward takes its factor from 0 to 1 and reverse
 * back to 0; a subclass applies the factor to what it animates.
 */
using UnityEngine;

public class UITweener : MonoBehaviour
{
    public float duration = 0.3f;

    private float factor;
    private int direction;

    public void PlayForward()
    {
        direction = 1;
        enabled = true;
    }

    public void PlayReverse()
    {
        direction = -1;
        enabled = true;
    }

    private void Update()
    {
        if (direction == 0)
        {
            return;
        }
        factor = Mathf.Clamp01(factor + direction * Time.unscaledDeltaTime / Mathf.Max(duration, 0.0001f));
        OnUpdate(factor);
        if (factor == 0f || factor == 1f)
        {
            direction = 0;
        }
    }

    protected virtual void OnUpdate(float factor)
    {
    }
}
