/*
 * Serializable pairing of a prize type with the sprite drawn for it.
 */
using System;
using UnityEngine;

[Serializable]
public class SlotPrizePrefab
{
    public SlotPrizeType Type;
    public Sprite Sprite;

    public SlotPrizePrefab(SlotPrizeType type, Sprite sprite)
    {
        Type = type;
        Sprite = sprite;
    }
}
