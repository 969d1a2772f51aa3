/*
 * Runs a slot-machine screen. A spin drives every slot through a per-frame state machine in Update
 * (Acceleration, Work, Brake, Finish), then decides the outcome, snaps the reels and plays the
 * reward in the HandlePrize coroutine. Spin, SpinWithPrize and SpinWithLose each start only from
 * Ready, clear the previous result and set Acceleration; only Spin costs a gem. The last two set
 * forced-outcome flags that Finish reads and clears. The win field and endItems are shared between
 * Update and HandlePrize. Gem and progress values live in UserData, and LoadData and
 * UpdateGemCount copy them into the progress items and the gem text.
 */
#pragma warning disable 649
using RENDATIA;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SlotsManager : LocalSingletonBehaviour<SlotsManager>
{
    public GameObject SlotPrizePrefab;

    [SerializeField] private Canvas canvas;
    [SerializeField] private ParticleSystem gemCountEffect;
    [SerializeField] private ParticleSystem addGemCountEffect;
    [SerializeField] private Image incomeGemIcon;
    [SerializeField] private Image gemCountIcon;
    [SerializeField] private GameObject incomePanel;
    [SerializeField] private GameObject maxValuePanel;
    [SerializeField] private SlotTempGem tempGem;

    [SerializeField] private TextMeshProUGUI incomeText;
    [SerializeField] private Button spinButton;
    [SerializeField] private TextMeshProUGUI gemCountText;
    [SerializeField] private SlotPrizeProgressItem[] slotPrizeProgressItems;
    [SerializeField] private SlotPrizePrefab[] PrizePrefabs;
    [SerializeField] private SlotItem[] slots;
    [SerializeField] private float speed;
    [SerializeField] private float minSpeed;
    [SerializeField] private float accelerationDuration;
    [SerializeField] private float spinDuration;
    [SerializeField] private float brakeDuration;
    [SerializeField] private UITweener[] tweeners;

    /// <summary>
    /// This is the outcome source for normal spins, given true with 4 and false with 6 in Start.
    /// Next is drawn only on Finish, and only when no outcome is forced.
    /// </summary>
    private RandomBlock<bool> random;

    private enum SpinIteration
    {
        Ready,
        Acceleration,
        Work,
        Brake,
        Finish
    }

    /// <summary>
    /// The current phase of the reel state machine driven by Update. Only Ready accepts a new spin.
    /// </summary>
    private SpinIteration spinIteration;
    /// <summary>
    /// The phase timer counts up in Acceleration and Brake, and counts down from spinDuration in
    /// Work.
    /// </summary>
    private float timeDown;
    private float currentSpeed;
    private bool win;

    /// <summary>
    /// Holds one stop item per slot, in slot order. It is null from a spin's start until the first
    /// Finish frame fills it, and it stays set afterwards so the next spin can stop the swing.
    /// </summary>
    private RectTransform[] endItems;
    /// <summary>
    /// These forced-outcome flags are set by SpinWithPrize, SpinWithLose and the first-spin rule,
    /// and are cleared once the reels stop.
    /// </summary>
    private SlotPrizeType mustPrizeType;
    private bool mustWin;
    private bool mustLose;

    private IEnumerator Start()
    {
        LocalSingletonBehaviour<FadeManager>.I.ForceFadeIn();

        random = new RandomBlock<bool>();
        random.AddTemplateItem(true, 4);
        random.AddTemplateItem(false, 6);

        // Without a current profile the coroutine ends here, leaving the data, gem text, slots and
        // fade untouched.
        if (PlayerProfileManager.I.GetCurrentProfile(false) == null)
            yield break;

        LoadData();
        UpdateGemCount(false, false);
        UpdateSpinButton();

        gemCountEffect.Stop();
        addGemCountEffect.Stop();

        for (int i = 0; i < slots.Length; i++)
        {
            slots[i].SetUp();
        }

        // The hint panel and the intro tweens wait for the 2 second fade-out to finish.
        yield return LocalSingletonBehaviour<FadeManager>.I.FadeOut(2f);

        if (!GlobalSingletonBehaviour<UserData>.I.SlotsHintPanelShown)
        {
            OpenSlotsHintPanel();
        }

        foreach (var tween in tweeners)
            tween.PlayForward();
    }

    public void OpenSlotsHintPanel()
    {
        LocalSingletonBehaviour<RENDATIA_WindowManager>.I.OpenWindow(null, null, "PanelSlotsHint", false, true, false);
    }

    private string GetTimeFormat()
    {
        // The remaining income time is rounded to whole seconds and shown as mm:ss; for example,
        // 125 seconds gives minute 2, second 5 and "02:05".
        var seconds = Mathf.RoundToInt(GlobalSingletonBehaviour<SlotIncomeManager>.I.IncomeDuration - GlobalSingletonBehaviour<SlotIncomeManager>.I.TimeDown);
        var second = seconds % 60;
        var minute = seconds / 60;

        return string.Format("{0:00}:{1:00}", minute, second);
    }

    public void LoadData(bool withEffects = false)
    {
        foreach (var item in slotPrizeProgressItems)
        {
            item.UpdateView(GlobalSingletonBehaviour<UserData>.I.GetSlotPrizeValue(item.PrizeType), withEffects);
        }
    }

    public void UpdateGemCount(bool incomeEffect, bool onlyAddEffect)
    {
        // It animates only when the displayed count is below the stored one; a drop, as after
        // Spin, is written directly. The text must already hold an integer, or int.Parse throws.
        if (int.Parse(gemCountText.text) < GlobalSingletonBehaviour<UserData>.I.GetSlotPrizeValue(SlotPrizeType.Gem))
            StartCoroutine(UpdateGemCountWithEffect(incomeEffect, onlyAddEffect));
        else
            gemCountText.text = GlobalSingletonBehaviour<UserData>.I.GetSlotPrizeValue(SlotPrizeType.Gem).ToString();
    }

    /// <summary>
    /// incomeEffect plays the pulse, waits 0.5 s and flies tempGem from the income icon to the
    /// counter before the text updates. onlyAddEffect updates the text with the add effect, and
    /// otherwise the text is just set.
    /// </summary>
    private IEnumerator UpdateGemCountWithEffect(bool incomeEffect, bool onlyAddEffect)
    {
        if (incomeEffect)
        {
            gemCountEffect.Stop();
            gemCountEffect.Play();

            yield return new WaitForSeconds(0.5f);

            tempGem.gameObject.SetActive(true);
            yield return tempGem.DoFly(incomeGemIcon.rectTransform.position, gemCountIcon.rectTransform.position, incomeGemIcon.rectTransform.sizeDelta, gemCountIcon.rectTransform.sizeDelta);
            tempGem.gameObject.SetActive(false);
            gemCountText.text = GlobalSingletonBehaviour<UserData>.I.GetSlotPrizeValue(SlotPrizeType.Gem).ToString();
            addGemCountEffect.Stop();
            addGemCountEffect.Play();
        }
        else if (onlyAddEffect)
        {
            gemCountText.text = GlobalSingletonBehaviour<UserData>.I.GetSlotPrizeValue(SlotPrizeType.Gem).ToString();
            addGemCountEffect.Stop();
            addGemCountEffect.Play();
        }
        else
            gemCountText.text = GlobalSingletonBehaviour<UserData>.I.GetSlotPrizeValue(SlotPrizeType.Gem).ToString();

        // Outside Ready, the button is left to Update and HandlePrize.
        if (spinIteration == SpinIteration.Ready)
        {
            UpdateSpinButton();
        }
    }

    public SlotPrizeProgressItem GetProgressItem(SlotPrizeType prizeType)
    {
        // First throws InvalidOperationException when no progress item has this prize type.
        return slotPrizeProgressItems.First(x => x.PrizeType == prizeType);
    }

    public void Spin()
    {
        // A normal spin needs at least one gem and the Ready phase, and it takes one gem before
        // anything else changes.
        if (GlobalSingletonBehaviour<UserData>.I.GetSlotPrizeValue(SlotPrizeType.Gem) <= 0)
            return;

        if (spinIteration != SpinIteration.Ready)
            return;

        GlobalSingletonBehaviour<UserData>.I.SubtractSlotPrizeValue(SlotPrizeType.Gem, 1);

        if (LocalSingletonBehaviour<RENDATIA_WindowManager>.I.IsOpenOrOpening("PanelSlotsHint"))
        {
            LocalSingletonBehaviour<RENDATIA_WindowManager>.I.CloseWindow(null, null, "PanelSlotsHint", false, false);
        }

        GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("slots_start");

        foreach (var item in slots)
            item.SetActiveWinBack(false);

        // After a win, the previous spin's stop items keep swinging until the next spin
        // straightens them here.
        if (endItems != null)
        {
            foreach (var item in endItems)
            {
                item.GetComponent<SlotPrize>().StopSwing();
                item.localEulerAngles = Vector3.zero;
            }
        }

        endItems = null;

        LoadData();
        // The count has just dropped, so this writes the new value without animation.
        UpdateGemCount(false, false);

        timeDown = 0;
        spinIteration = SpinIteration.Acceleration;
        // The phase is no longer Ready, so the button turns non-interactable.
        UpdateSpinButton();
    }

    /// <summary>
    /// Starts a free spin that always wins with the given prize. There is no gem check or cost and
    /// no button refresh here; Update disables the button on its next frame.
    /// </summary>
    public void SpinWithPrize(SlotPrizeType prize)
    {
        if (spinIteration != SpinIteration.Ready)
            return;

        GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("slots_start");

        foreach (var item in slots)
            item.SetActiveWinBack(false);

        if (endItems != null)
        {
            foreach (var item in endItems)
            {
                item.GetComponent<SlotPrize>().StopSwing();
                item.localEulerAngles = Vector3.zero;
            }
        }

        endItems = null;

        mustPrizeType = prize;
        mustWin = true;

        timeDown = 0;
        spinIteration = SpinIteration.Acceleration;
    }

    /// <summary>
    /// Starts a free spin that skips the outcome draw. win then keeps its current value, which
    /// HandlePrize resets to false after each stop.
    /// </summary>
    public void SpinWithLose()
    {
        if (spinIteration != SpinIteration.Ready)
            return;

        GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("slots_start");

        foreach (var item in slots)
            item.SetActiveWinBack(false);

        if (endItems != null)
        {
            foreach (var item in endItems)
            {
                item.GetComponent<SlotPrize>().StopSwing();
                item.localEulerAngles = Vector3.zero;
            }
        }

        endItems = null;

        mustLose = true;

        timeDown = 0;
        spinIteration = SpinIteration.Acceleration;
    }

    public void Close()
    {
        float maxDuration = 0;

        foreach (var tween in tweeners)
            maxDuration = Mathf.Max(maxDuration, tween.duration);

        foreach (var tween in tweeners)
            tween.PlayReverse();

        // The reverse tweens are started, but the map load is requested at once without waiting
        // for them.
        GlobalSingletonBehaviour<TransitionManager>.I.LoadMap();
    }

    /// <summary>
    /// Returns the first prefab whose Type matches, or null when none does.
    /// </summary>
    public SlotPrizePrefab GetPrizePrefab(SlotPrizeType type)
    {
        foreach (var item in PrizePrefabs)
        {
            if (item.Type == type)
                return item;
        }

        return null;
    }

    private void UpdateSpinButton()
    {
        // The button is interactable only with gems left and while Ready or Finish. Update
        // refreshes it only in the other phases, so it stays disabled from the last Brake frame
        // until HandlePrize calls this again.
        spinButton.interactable = GlobalSingletonBehaviour<UserData>.I.GetSlotPrizeValue(SlotPrizeType.Gem) > 0
            && (spinIteration == SpinIteration.Ready || spinIteration == SpinIteration.Finish);
    }

    private void Update()
    {
        if (GlobalSingletonBehaviour<SlotIncomeManager>.Inited)
        {
            incomeText.text = GetTimeFormat();

            // Exactly one panel shows: the countdown while gems are below the cap, and the
            // max-value panel at or above it.
            incomePanel.SetActive(GlobalSingletonBehaviour<UserData>.I.GetSlotPrizeValue(SlotPrizeType.Gem) < GlobalSingletonBehaviour<SlotIncomeManager>.I.MaxValue);
            maxValuePanel.SetActive(GlobalSingletonBehaviour<UserData>.I.GetSlotPrizeValue(SlotPrizeType.Gem) >= GlobalSingletonBehaviour<SlotIncomeManager>.I.MaxValue);
        }
        if (spinIteration != SpinIteration.Ready && spinIteration != SpinIteration.Finish)
        {
            UpdateSpinButton();
        }
        switch (spinIteration)
        {
            case SpinIteration.Acceleration:
                if (timeDown < accelerationDuration)
                {
                    // Speed ramps linearly from 0 to speed; with speed 1000 and
                    // accelerationDuration 1, half a second in gives 500. The frame that reaches
                    // the duration only switches to Work and does not move the reels.
                    currentSpeed = speed * (timeDown / accelerationDuration);

                    for (int i = 0; i < slots.Length; i++)
                    {
                        slots[i].DoSpinStep(currentSpeed * Time.deltaTime);
                    }

                    timeDown += Time.deltaTime;
                }
                else
                {
                    // Work reuses timeDown as a countdown from spinDuration and keeps the last
                    // acceleration speed, which is just under speed.
                    timeDown = spinDuration;
                    spinIteration = SpinIteration.Work;
                }
                break;
            case SpinIteration.Work:
                if (timeDown > 0)
                {
                    for (int i = 0; i < slots.Length; i++)
                    {
                        slots[i].DoSpinStep(currentSpeed * Time.deltaTime);
                    }

                    timeDown -= Time.deltaTime;
                }
                else
                {
                    timeDown = 0;
                    spinIteration = SpinIteration.Brake;
                }
                break;
            case SpinIteration.Brake:
                if (timeDown < brakeDuration)
                {
                    // Speed falls linearly from speed, with minSpeed as the floor. With speed
                    // 1000, brakeDuration 2 and minSpeed 100, it is 500 at one second and 100 from
                    // 1.8 seconds on.
                    currentSpeed = Mathf.Max(minSpeed, speed * (1 - timeDown / brakeDuration));

                    for (int i = 0; i < slots.Length; i++)
                    {
                        slots[i].DoSpinStep(currentSpeed * Time.deltaTime);
                    }

                    timeDown += Time.deltaTime;
                }
                else
                {
                    timeDown = 0;
                    spinIteration = SpinIteration.Finish;
                }
                break;
            case SpinIteration.Finish:
                if (endItems == null)
                {
                    // On the first Finish frame only, this picks each slot's stop item, decides
                    // the outcome and rewrites those items to show it.
                    endItems = new RectTransform[slots.Length];

                    for (int i = 0; i < slots.Length; i++)
                    {
                        endItems[i] = slots[i].GetEndItem();
                    }

                    // The very first spin is forced to win with a random prize type, and clearing
                    // the flag means this happens once.
                    if (GlobalSingletonBehaviour<UserData>.I.FirstSlotsSpin)
                    {
                        mustWin = true;
                        mustPrizeType = (SlotPrizeType)UnityEngine.Random.Range(0, Enum.GetNames(typeof(SlotPrizeType)).Length);
                        GlobalSingletonBehaviour<UserData>.I.FirstSlotsSpin = false;
                    }

                    // A forced win overrides the draw; with only mustLose set, win is left as it
                    // was.
                    if (!mustLose && !mustWin)
                    {
                        win = random.Next();
                    }

                    if (mustWin)
                        win = true;

                    if (win)
                    {
                        SlotPrizeType prize = SlotPrizeType.Axe;

                        // Random.Range with int bounds excludes the upper bound, so this picks
                        // among all enum values, assuming SlotPrizeType runs from 0 without gaps.
                        if (!mustWin)
                            prize = (SlotPrizeType)UnityEngine.Random.Range(0, Enum.GetNames(typeof(SlotPrizeType)).Length);
                        else
                            prize = mustPrizeType;

                        for (int i = 0; i < slots.Length; i++)
                        {
                            endItems[i].GetComponent<SlotPrize>().UpdatePrizeType(prize);
                        }
                    }
                    else
                    {
                        // A loss shows a random first prize and offsets each further slot by two
                        // values, wrapping around. With 5 types and firstPrize 3, slot 1 gets 0
                        // and slot 2 gets 2.
                        SlotPrizeType firstPrize = (SlotPrizeType)UnityEngine.Random.Range(0, Enum.GetNames(typeof(SlotPrizeType)).Length);

                        endItems[0].GetComponent<SlotPrize>().UpdatePrizeType(firstPrize);

                        for (int i = 1; i < slots.Length; i++)
                        {
                            int prize = (int)firstPrize + (i * 2);

                            if (prize >= Enum.GetNames(typeof(SlotPrizeType)).Length)
                                prize %= Enum.GetNames(typeof(SlotPrizeType)).Length;

                            endItems[i].GetComponent<SlotPrize>().UpdatePrizeType((SlotPrizeType)prize);
                        }
                    }
                }

                // The reels keep turning at the final brake speed until any slot reports its stop
                // item passed. Then the flags are cleared, the items snapped and the prize handled
                // with slot 0's type, and the phase returns to Ready while HandlePrize is still
                // running.
                if (AnyItemPassed())
                {
                    GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("slots_stop");

                    mustPrizeType = SlotPrizeType.Axe;
                    mustWin = false;
                    mustLose = false;

                    SetItemsInSlots();
                    StartCoroutine(HandlePrize(win, endItems[0].GetComponent<SlotPrize>().SlotPrizeType));
                    spinIteration = SpinIteration.Ready;
                }
                else
                {
                    for (int i = 0; i < slots.Length; i++)
                    {
                        slots[i].DoSpinStep(currentSpeed * Time.deltaTime);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// On a win, it lights the slots, swings the stop items, then after 0.3 s flies a clone of each
    /// item to the gem counter or the prize's progress target. It waits until every clone's
    /// callback has removed it from the list. Gems then add 3 and refresh the counter, while other
    /// prizes add INCREMENT_PROGRESS and reload the views with effects. In every case the button is
    /// refreshed and win is reset.
    /// </summary>
    private IEnumerator HandlePrize(bool win, SlotPrizeType prizeType)
    {

        if (win)
        {
            GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("slots_win");

            foreach (var item in slots)
                item.SetActiveWinBack(true);

            foreach (var item in endItems)
            {
                item.GetComponent<SlotPrize>().StartSwing();
            }

            yield return new WaitForSeconds(0.3f);

            List<SlotPrize> fakePrizes = new List<SlotPrize>();

            foreach (var item in endItems)
            {
                // Clones are made on the canvas at the item's position and rotation. The clone
                // stops swinging while the original keeps swinging in its reel.
                RectTransform fakeItem = Instantiate(item, canvas.transform);
                fakeItem.position = item.position;
                fakeItem.rotation = item.rotation;
                fakeItem.GetComponent<SlotPrize>().StopSwing();

                if (prizeType == SlotPrizeType.Gem)
                {
                    StartCoroutine(fakeItem.GetComponent<SlotPrize>().DoFly(fakeItem.position, gemCountIcon.rectTransform.position, fakeItem.sizeDelta, gemCountIcon.rectTransform.sizeDelta, () =>
                    {
                        fakePrizes.Remove(fakeItem.GetComponent<SlotPrize>());
                        fakeItem.GetComponent<SlotPrize>().Hide();
                    }, false, false));

                    fakePrizes.Add(fakeItem.GetComponent<SlotPrize>());
                }
                else
                {
                    var progressItem = GetProgressItem(prizeType);

                    StartCoroutine(fakeItem.GetComponent<SlotPrize>().DoFly(fakeItem.position, progressItem.PrizeTarget.position, fakeItem.sizeDelta, progressItem.PrizeTarget.sizeDelta, () =>
                    {
                        fakePrizes.Remove(fakeItem.GetComponent<SlotPrize>());
                        fakeItem.GetComponent<SlotPrize>().Hide();
                    }, IsLeftPrizeFly(prizeType), true));

                    fakePrizes.Add(fakeItem.GetComponent<SlotPrize>());
                }
            }

            while (fakePrizes.Count > 0)
            {
                yield return null;
            }

            if (prizeType == SlotPrizeType.Gem)
            {
                GlobalSingletonBehaviour<UserData>.I.AddSlotPrizeValue(prizeType, 3);
                UpdateGemCount(false, true);
            }
        }

        if (win)
        {
            if (prizeType != SlotPrizeType.Gem)
                GlobalSingletonBehaviour<UserData>.I.AddSlotPrizeValue(prizeType, SlotPrizeProgressItem.INCREMENT_PROGRESS);

            LoadData(true);
            UpdateSpinButton();
        }

        UpdateSpinButton();
        this.win = false;
        yield return null;
    }

    private bool IsLeftPrizeFly(SlotPrizeType prizeType)
    {
        return prizeType == SlotPrizeType.Gem || prizeType == SlotPrizeType.Axe || prizeType == SlotPrizeType.Shovel;
    }

    /// <summary>
    /// Returns true as soon as any slot, checked in order, reports that its stop item has passed.
    /// It needs endItems to be filled, as it is on Finish.
    /// </summary>
    private bool AnyItemPassed()
    {
        for (int i = 0; i < slots.Length; i++)
        {
            if (slots[i].ItemPassed(endItems[i]))
                return true;
        }

        return false;
    }

    private void SetItemsInSlots()
    {
        for (int i = 0; i < slots.Length; i++)
        {
            // The stop item's offset from y = 0 is passed on as a positive distance; for example,
            // an anchoredPosition.y of -37.5 gives 37.5.
            float distance = Math.Abs(endItems[i].anchoredPosition.y - 0f);
            slots[i].CorrectItemSlots(distance);
        }
    }
}
