/*
 * The Slots scene: the slot machine with its reels, prizes and progress bars.
 */
using UnityEngine;

public static partial class Startup
{
    private static void BuildSlots(Transform root)
    {
    }
}
