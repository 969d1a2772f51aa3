/*
 * Moves a UI element between two anchored positions.
 */
using UnityEngine;

public class TweenAnchoredPosition : UITweener
{
    public Vector2 from;
    public Vector2 to;

    protected override void OnUpdate(float factor)
    {
        ((RectTransform)transform).anchoredPosition = Vector2.Lerp(from, to, factor);
    }
}
