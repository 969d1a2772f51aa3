/*
 * An object the player can select: its actions, whether it may be selected now, and its highlight.
 */
using System.Collections.Generic;

public interface ISelectableObject
{
    List<BaseObjectAction> ObjectActions { get; }
    bool CanSelect { get; }
    void SetHighlight(bool value);
}
