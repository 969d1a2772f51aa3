/*
 * A market spot whose use ends after one frame without doing anything.
 */
using System.Collections;
using UnityEngine;

public class MarketPlace : BaseInObject 
{
    protected override IEnumerator Use(bool mainInGroup, BaseCharacter character, BaseObjectAction action)
    {
        yield return null;
    }
}
