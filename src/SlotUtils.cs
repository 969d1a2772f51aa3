/*
 * Turns stored progress into a multiplier: each level costs (level + 3) increments, up to 5
 * levels. For 8 increments, levels costing 3 and 4 pass, so the result is (2 *
 * INCREMENT_LEVEL_BONUS + 100) / 100.
 */
using RENDATIA;
using UnityEngine;

public static class SlotUtils
{
    public static float GetSlotPrizeValue(SlotPrizeType prizeType)
    {
        int level = 0;
        int remain = GlobalSingletonBehaviour<UserData>.I.GetSlotPrizeValue(prizeType);
        while (true)
        {
            if (level >= 5)
                break;

            if (remain >= (level + 3) * SlotPrizeProgressItem.INCREMENT_PROGRESS)
            {
                remain -= (level + 3) * SlotPrizeProgressItem.INCREMENT_PROGRESS;
                level++;
            }
            else
                break;
        }

        return (level * SlotPrizeProgressItem.INCREMENT_LEVEL_BONUS + 100f) / 100f;
    }
}
