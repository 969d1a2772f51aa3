/*
 * Pays the player 10 gems each time incomeDuration seconds of frame time have accumulated, and
 * refreshes the slots screen's gem count when its manager is initialized.
 */
using UnityEngine;

public class SlotIncomeManager : GlobalSingletonBehaviour<SlotIncomeManager>
{

    [SerializeField]
    private float incomeDuration;

    [SerializeField]
    private float maxValue;

    private float timeDown;

    public float IncomeDuration
    {
        get { return incomeDuration; }
    }

    public float MaxValue { get => maxValue; }
    public float TimeDown { get => timeDown; }

    private void Update()
    {
        if(TimeDown >= IncomeDuration)
        {
            GlobalSingletonBehaviour<UserData>.I.AddSlotPrizeValue(SlotPrizeType.Gem, 10);

            // Update Slots
            if(LocalSingletonBehaviour<SlotsManager>.Inited)
                LocalSingletonBehaviour<SlotsManager>.I.UpdateGemCount(true, false);
           
            // Zeroing drops any overshoot past the duration, and the triggering frame's time is
            // never added.
            timeDown = 0f;
            return;
        }

        timeDown += Time.deltaTime;
    }
}
