/*
 * Map object whose use ends after a single frame and which does nothing on click or hover.
 */
using System.Collections;
using UnityEngine.EventSystems;

public class ThiefSpawnObject : BaseInObject
{
    /// <summary>
    /// Yields once and ends, so using this object has no effect.
    /// </summary>
    protected override IEnumerator Use(bool mainInGroup, BaseCharacter character, BaseObjectAction action)
    {
        yield return null;
    } 

    public override void OnPointerClick(PointerEventData eventData)
    {
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
    }
}
