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

            if (remain >= (level + 3) * 3)
            {
                remain -= (level + 3) * 3;
                level++;
            }
            else
                break;
        }

        return ((float)(level * 5) + 100f) / 100f;
    }
}
